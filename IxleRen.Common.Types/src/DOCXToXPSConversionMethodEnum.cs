namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Rendition is 0 and so the value of an unset field.
    /// </summary>
    public enum DOCXToXPSConversionMethodEnum {
        
        Rendition = 0,
        
        MSWord = 1,

        // The names 019 gives them: DOCX printed as it is (rendition), or turned into XPS by Word.
        docxOnly = Rendition,

        CreateXPSInMSWord = MSWord,
    }
}
