/*
 * Derived classes supply InternalHelpType; ValueHelpType exposes it read-only, and XmlIgnore keeps
 * it out of XML output.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxleRen.Common.Types {
  public abstract class AbstractValueHelpDefinition {
    protected abstract ValueHelpType InternalHelpType {
      get;
    }

    [XmlIgnore()]
    public ValueHelpType ValueHelpType {
      get {
        return InternalHelpType;
      }
    }
  }
}
