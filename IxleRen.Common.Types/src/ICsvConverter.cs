/*
 * Converter with an output directory and configuration string, an Init method, an IsInitialized
 * flag, and Run, which takes an input file.
 */
namespace IxleRen.Common.Types {
    
    
    
    public interface ICsvConverter {
        
        string OutputDirectory { get; set; }
        
        string Configuration { get; set; }
        
        void Init();
        
        bool IsInitialized { get; }
        
        void Run(string inputFile);
    }
}
