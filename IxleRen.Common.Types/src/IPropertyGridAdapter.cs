/*
 * Property grid bridge where each property is addressed by name plus alias for change notice, get
 * and set, and which also gives text and the object type.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IPropertyGridAdapter {
        
        void PropertyHasChanged(string propertyName, string alias, object value);
        
        object SetPropertyValue(string propertyName, string alias, object value);
        
        object GetPropertyValue(string propertyName, string alias);
        
        string GetText();
        
        IxleRenObjectType ObjectType { get; }
    }
}
