/*
 * A streaming step with a single Run method that returns a string.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IStreaming {
        
        string Run();
    }
}
