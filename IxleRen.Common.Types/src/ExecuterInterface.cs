/*
 * Two ways to invoke an executer, named direct and webservice in XML.
 */
namespace IxleRen.Common.Types {
    
    
    public enum ExecuterInterface {
        
        [System.Xml.Serialization.XmlEnum("direct")]
        Direct = 0,
        
        [System.Xml.Serialization.XmlEnum("webservice")]
        Webservice = 1,
    }
}
