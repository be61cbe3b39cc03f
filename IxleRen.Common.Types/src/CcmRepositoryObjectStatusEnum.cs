namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Draft is 0 and so the default. The numbers rise from Draft to Accepted to Published, so
    /// comparing by value follows that order.
    /// </summary>
    public enum CcmRepositoryObjectStatusEnum {
        
        Draft = 0,
        
        Accepted = 1,
        
        Published = 2,

        // The working state of an object, as 019 names it.
        Current = Draft,
    }
}
