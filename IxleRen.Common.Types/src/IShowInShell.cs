/*
 * Shows the implementing object, given a workspace passed as an untyped object.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IShowInShell {
        
        void Show(object workspace);
    }
}
