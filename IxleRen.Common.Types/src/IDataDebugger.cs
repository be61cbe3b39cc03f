/*
 * A data debugger that also supplies script source through IMonalisaScriptSourceProvider;
 * DebugDataObject returns whether to debug the script through its out flag.
 */
namespace IxleRen.Common.Types {
    public interface IDataDebugger : IMonalisaScriptSourceProvider {
        
        void Initialize(string fileName, string data, string naviData);
        
        void Terminate(string data, string naviData);
        
        void DebugDataObject(string data, string naviData, string wantedDataObject, out bool doDebugScript);
        
        IMonalisaDebugger ObtainScriptDebugger();
    }
}
