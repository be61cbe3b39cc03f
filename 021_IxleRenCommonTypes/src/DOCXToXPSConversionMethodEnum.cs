namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Rendition is 0 and so the value of an unset field.
    /// </summary>
    public enum DOCXToXPSConversionMethodEnum {
        
        Rendition = 0,
        
        MSWord = 1,
    }
}
