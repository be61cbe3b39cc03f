/*
 * Three cover letter modes, with None as 0 and therefore the default.
 */
namespace IxleRen.Common.Types {
    
    
    public enum CcmCoverLetterMode {
        
        None = 0,
        
        Informational = 1,
        
        Disposable = 2,
    }
}
