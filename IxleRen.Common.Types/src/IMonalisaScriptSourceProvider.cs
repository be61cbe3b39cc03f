/*
 * Returns script source text for a script id, and IDataDebugger extends it.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IMonalisaScriptSourceProvider {
        
        string GetScript(string scriptId);
    }
}
