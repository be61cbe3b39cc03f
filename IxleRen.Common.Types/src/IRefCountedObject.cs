/*
 * Reference counting pair of AddRef and Release, neither taking arguments nor returning values.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IRefCountedObject {
        
        void AddRef();
        
        void Release();
    }
}
