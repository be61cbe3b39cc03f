/*
 * Writes trace messages by level, with one overload taking params format arguments.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IMonalisaTrace {
        
        void WriteTrace(int traceLevel, string traceMessage);
        
        void WriteTrace(int traceLevel, string traceMessage, params object[] formatParams);
    }
}
