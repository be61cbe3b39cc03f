/*
 * Lets callers add and remove PublishAttributeChangedHandler callbacks on the implementing object.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IAttributeChangedPublisher {
        
        void AddAttributeChangedHandler(PublishAttributeChangedHandler handler);
        
        void RemoveAttributeChangedHandler(PublishAttributeChangedHandler handler);
    }
}
