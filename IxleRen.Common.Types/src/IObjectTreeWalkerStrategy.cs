/*
 * Walker steps over IxleRenAbstractObject trees: Start and OpenObject receive an AbstractMapper,
 * but CloseObject and Stop do not.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IObjectTreeWalkerStrategy<T> where T : IxleRenAbstractObject {
        
        void Start(AbstractMapper mapper, T concreteObject);
        
        void OpenObject(AbstractMapper mapper, T concreteObject);
        
        void CloseObject(T concreteObject);
        
        void Stop();
    }
}
