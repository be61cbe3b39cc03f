/*
 * One data reference: its object name, a repository reference to its data selection, flags for
 * assigned, active and passive selection, and XML it takes in or gives out.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IDataReference {
        
        string ObjectName { get; }
        
        RepositoryReference DataSelectionReference { get; }
        
        bool IsAssigned { get; }
        
        bool IsActiveDataSelection { get; }
        
        bool IsPassiveDataSelection { get; }
        
        void Assign(string xml);
        
        string GetXml();
    }
}
