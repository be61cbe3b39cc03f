/*
 * Per-node callbacks for walking IxleRenAbstractObject trees, where DoWork reports through out
 * flags whether to skip children or cancel.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IObjectTreeTraverseStrategy<T> where T : IxleRenAbstractObject {
        
        void OpenObjectHandler(T concreteObject);
        
        void CloseObjectHandler(T concreteObject);
        
        void DoWork(T concreteObject, out bool skipChildren, out bool cancelIteration);
    }
}
