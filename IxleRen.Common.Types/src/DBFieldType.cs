/*
 * Lists the value types a database field can have, each given a lowercase name for XML
 * serialization.
 */
using System;


namespace IxleRen.Common.Types {
    
    /// <summary>
    /// Members get the implicit values 0 to 9 in declaration order, so inserting or reordering
    /// members changes their numbers.
    /// </summary>
    public enum DBFieldType {
        
        /// <summary>
        /// XmlEnumAttribute makes XmlSerializer write and read the lowercase text instead of the
        /// member name, so DateTime appears as datetime and the C# name itself is not accepted.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("string")]
        String,
        
        [System.Xml.Serialization.XmlEnumAttribute("ansistring")]
        AnsiString,
        
        [System.Xml.Serialization.XmlEnumAttribute("integer")]
        Integer,
        
        [System.Xml.Serialization.XmlEnumAttribute("float")]
        Float,
        
        [System.Xml.Serialization.XmlEnumAttribute("datetime")]
        DateTime,
        
        [System.Xml.Serialization.XmlEnumAttribute("date")]
        Date,
        
        [System.Xml.Serialization.XmlEnumAttribute("time")]
        Time,
        
        [System.Xml.Serialization.XmlEnumAttribute("memo")]
        Memo,
        
        [System.Xml.Serialization.XmlEnumAttribute("binary")]
        Binary,
        
        [System.Xml.Serialization.XmlEnumAttribute("bool")]
        Bool,
    }
}
