namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Unknown is 0, the default. Test sits at 5000, apart from the contiguous range 1 to 7.
    /// </summary>
    public enum DocumentType {
        
        Unknown = 0,
        
        DynamicWord = 1,
        
        StaticWord = 2,
        
        StaticPdf = 3,
        
        StaticTiff = 4,
        
        StaticXps = 5,
        
        Html = 6,
        
        Verbatim = 7,
        
        Test = 5000,
        
        // The names 019 gives the document type of an Odin job.
        Word = StaticWord,
        
        Doc = StaticWord,
        
        Docx = DynamicWord,
        
        Pdf = StaticPdf,
        
        Tif = StaticTiff,
        
        Xps = StaticXps,
        
        OpenXml = StaticXps,
        
        // The names 026 gives them: no type set, and a DOCX rendered by XDoc.
        Undefined = Unknown,
        
        XDocDocument = DynamicWord,
    }
}
