/*
 * Gives scripts data access by node name: attribute values as strings, movement through records,
 * record count and number, an end-of-file test, and XPath evaluation.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IMonalisaDataManager {
        
        /// <summary>
        /// The three Variable overloads differ only in their third argument: a raise-on-missing
        /// flag, a default value, or nothing.
        /// </summary>
        string Variable(string nodeName, string attributeName, bool raiseOnMissingAttribute);
        
        string Variable(string nodeName, string attributeName, string defaultValue);
        
        string Variable(string nodeName, string attributeName);
        
        void FirstRecord(string nodeName);
        
        void NextRecord(string nodeName);
        
        int RecordCount(string nodeName);

        int RecordNumber(string nodeName);
        
        bool EndOfFile(string nodeName);

        object GetXPathValue(string xpathExpression);
    }
}
