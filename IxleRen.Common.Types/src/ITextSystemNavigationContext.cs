/*
 * Context during text system navigation: the current component type, typed accessors for document
 * reference, document, block and variable, and writable flags to cancel iteration or skip
 * children.
 */
namespace IxleRen.Common.Types {
    
    
    public interface ITextSystemNavigationContext {
        
        TextSystemObjectType ComponentType { get; }
        
        IDocumentReferenceContext DocumentReference { get; }
        
        ITextDocumentContext Document { get; }
        
        ITextComponentContext Block { get; }
        
        ITextVariableContext Variable { get; }
        
        bool CancelIteration { get; set; }
        
        bool SkipChildren { get; set; }
    }
}
