namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Called when entering and when leaving each IxleRenAbstractObject of a walk.
    /// </summary>
    public interface ICalvetroObjectVisitor {
        
        void EnterObject(IxleRenAbstractObject calvetroObject);
        
        void LeaveObject(IxleRenAbstractObject calvetroObject);
    }
}
