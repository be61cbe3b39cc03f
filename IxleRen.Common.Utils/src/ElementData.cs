/*
 * Carries one element as separate fields: the element text, its tag, its raw attribute string next
 * to a parsed AttribList of AttributeData pairs, an XmlNodeType and an EStartStop value. The
 * properties only store and return values, so nothing keeps Attributes and AttribList in step.
 * AttribList stays null until a caller assigns a collection.
 */
using System.Collections.ObjectModel;
using System.Xml;

namespace IxleRen.Common.Utils
{
    public class ElementData
    {
        #region Private Members

        private string fElement;
        private string fTag;
        private string fAttributes;

        private Collection<AttributeData> fAttribList;

        private XmlNodeType fNodeType;
        private EStartStop fElementType;

        #endregion Private Members

        #region Public Properties

        public string Element
        {
            get { return fElement; }
            set { fElement = value; }
        }

        public string Tag
        {
            get { return fTag; }
            set { fTag = value; }
        }

        public string Attributes
        {
            get { return fAttributes; }
            set { fAttributes = value; }
        }

        public Collection<AttributeData> AttribList
        {
            get { return fAttribList; }
            set { fAttribList = value; }
        }

        public XmlNodeType NodeType
        {
            get { return fNodeType; }
            set { fNodeType = value; }
        }

        public EStartStop ElementType
        {
            get { return fElementType; }
            set { fElementType = value; }
        }

        #endregion Public Properties
    }
}
