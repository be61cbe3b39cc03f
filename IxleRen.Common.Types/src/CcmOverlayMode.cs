namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// None is 2, not 0. The default value of this type is therefore AbovePage, not None.
    /// </summary>
    public enum CcmOverlayMode {
        
        AbovePage = 0,
        
        BelowPage = 1,
        
        None = 2,
        Background = BelowPage,

        // The mode that the document itself defines (an unset overlay option).
        CcmDocDefined = 3,
    }
}
