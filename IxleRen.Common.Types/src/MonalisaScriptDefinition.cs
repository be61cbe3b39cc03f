/*
 * Converts script definitions to and from XML; each definition holds a string of required local
 * variables and a list of named input parameters with default values.
 * MonalisaScriptDefinitionService keeps one lazily created XmlSerializer for
 * MonalisaScriptDefinition and uses it in both directions. The element and attribute names
 * therefore come from the XML attributes on the two classes below.
 */
#region Usings

using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

#endregion Usings

namespace IxleRen.Common.Types
{
    /// <summary>
    /// Defines all information that is used for creating debugging
    /// parameters for scripts
    /// </summary>
    public static class MonalisaScriptDefinitionService 
    {
        static MonalisaScriptDefinitionService()
        {
        }
        /// <summary>
        /// Built on first use by Serializer and then reused, because creating an XmlSerializer for
        /// a type is expensive.
        /// </summary>
        private static XmlSerializer fSerializer;

        private static XmlSerializer Serializer
        {
            get
            {
                if (fSerializer == null)
                {
                    fSerializer = new XmlSerializer(typeof (MonalisaScriptDefinition));
                }

                return fSerializer;
            }
        }

        /// <summary>
        /// Creates a script definition from the specified
        /// xml-string
        /// </summary>
        /// <returns>the created definition or a new one if the string is empty
        /// </returns>
        public static MonalisaScriptDefinition GetDefinitionByXml(string xmlString)
        {
            // Null or empty input gives an empty definition rather than null.
            if (string.IsNullOrEmpty(xmlString))
            {
                return new MonalisaScriptDefinition();
            }

            var buffer = new StringReader(xmlString);
            // A DTD in the input raises an error, and no external resource is resolved while
            // reading.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = XmlReader.Create(buffer, settings))
            {
                // A root element other than scriptdefinition makes Deserialize throw
                // InvalidOperationException.
                return Serializer.Deserialize(reader) as MonalisaScriptDefinition;
            }
        }

        /// <summary>
        /// Creates an xml-string from the specified
        /// script definition
        /// </summary>
        public static string GetXmlByDefinition(MonalisaScriptDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException("definition");
            }

            // StringWriter reports UTF-16, so the XML declaration in the result names utf-16 as
            // its encoding.
            using (var buffer = new StringWriter())
            {
                Serializer.Serialize(buffer, definition);
                return buffer.ToString();
            }
        }
    }

    /// <summary>
    /// Defines a script definition
    /// </summary>
    [Serializable]
    [XmlRoot("scriptdefinition")]
    public class MonalisaScriptDefinition
    { 
        private BindingList<MonalisaParameter> fInputParameters;

        private string fRequiredLocalVariables;

        [XmlAttribute("requiredlocalvars")]
        public string RequiredLocalVariables
        {
            get
            {
                return fRequiredLocalVariables;
            }
            set
            {
                fRequiredLocalVariables = value;
            }
        }

        [XmlArray("inputparameters")]
        [XmlArrayItem("parameter", typeof(MonalisaParameter))]
        public BindingList<MonalisaParameter> InputParameters 
        {
            get
            {
                return fInputParameters;
            }
        } 
 
        public MonalisaScriptDefinition()
        {
            fInputParameters = new BindingList<MonalisaParameter>();
            // Empty rather than null so that the requiredlocalvars attribute is still written,
            // because XmlSerializer leaves out null attributes.
            fRequiredLocalVariables = string.Empty;
        }
    }
    
    /// <summary>
    /// Defines a parameter for debugging purposes
    /// </summary>
    [Serializable]
    public class MonalisaParameter
    {
        /// <summary>
        /// Starts empty, so defaultvalue is written even when unset, whereas a null Name leaves the
        /// name attribute out.
        /// </summary>
        private string fDefaultValue = string.Empty;

        private string fName;

        [XmlAttribute("name")]
        public string Name
        {
            get
            {
                return fName;
            }
            set
            {
                fName = value;
            }
        }

        [XmlAttribute("defaultvalue")]
        public string DefaultValue
        {
            get
            {
                return fDefaultValue;
            }
            set
            {
                fDefaultValue = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create parameters while
        /// deserializing.
        /// </summary>
        public MonalisaParameter()
        {
        }
    }
}
