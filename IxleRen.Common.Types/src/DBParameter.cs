/*
 * Describes one database command parameter. Its name, type, direction, size, alias, default and
 * format are kept as strings and numbers for XML attribute serialization and are mapped onto
 * ADO.NET DbType and ParameterDirection. The Value setter converts each incoming value according
 * to DBType, which is derived from Type, so Type must be set before Value for the conversion to
 * match. Both the Value and Text getters apply DefaultValue lazily, through that same setter, when
 * no value is held yet.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types
{
    [Serializable]
    public class DBParameter : ICloneable
    {
        protected string fName;
        string fType;
        string fDirection;
        int fSize;
        string fAlias;
        object fValue;
        string fDefaultValue;
        string fFormat;

        /// <summary>
        /// The defaults describe an input string parameter of up to 255 characters with no default
        /// value.
        /// </summary>
        public DBParameter()
        {
            fName = String.Empty;
            fType = "string";
            fDirection = "i";
            fSize = 255;
            fAlias = String.Empty;
            fDefaultValue = null;
            fFormat = String.Empty;
        }

        public DBParameter(string paramName, string paramType, string paramDirection)
            : this()
        {
            // Type goes through its setter and is lowercased, while the direction is written to
            // the field without the Direction setter's check.
            fName = paramName;
            Type = paramType;
            fDirection = paramDirection;
        }

        /// <summary>
        /// The parameter types as the Odin parts name them; each stands for one type string.
        /// </summary>
        public enum DataType
        {
            ptAnsiString
        }

        public enum DBParamDirection
        {
            In
        }

        /// <summary>
        /// Enum values index the inline arrays by ordinal, so each array must list its strings in
        /// enum order: ptAnsiString (0) gives "ansistring" and In (0) gives "i".
        /// </summary>
        public DBParameter(string paramName, DataType paramType, DBParamDirection paramDirection)
            : this(paramName,
                   new[] { "ansistring" }[(int)paramType],
                   new[] { "i" }[(int)paramDirection])
        {
        }

        [XmlAttribute("name")]
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        [XmlAttribute("type")]
        public string Type
        {
            get { return fType; }
            // Lowercasing with the invariant culture lets DBType compare against lowercase names;
            // assigning null throws NullReferenceException.
            set { fType = value.ToLower(System.Globalization.CultureInfo.InvariantCulture); }
        }

        [XmlAttribute("direction")]
        public string Direction
        {
            get { return fDirection; }
            set
            {
                // The check is case-insensitive but the original text is stored, so "IO" is
                // accepted and kept as "IO"; ParameterDirection lowercases it again when reading.
                string dir = value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                if (dir == "i" || dir == "o" || dir == "r" || dir == "b" || dir == "io" || dir == "oi")
                {
                    fDirection = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("direction", "unknown value");
                }
            }
        }

        public ParameterDirection ParameterDirection
        {
            get
            {
                // "b", "io" and "oi" all mean InputOutput, and any unrecognized code, such as one
                // set through the constructor, falls back to Input.
                switch (fDirection.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    case "i": return ParameterDirection.Input;
                    case "o": return ParameterDirection.Output;
                    case "r": return ParameterDirection.ReturnValue;
                    case "b": return ParameterDirection.InputOutput;
                    case "io": return ParameterDirection.InputOutput;
                    case "oi": return ParameterDirection.InputOutput;
                    default: return ParameterDirection.Input;
                }
            }
        }

        [XmlAttribute("defaultvalue")]
        public string DefaultValue
        {
            get { return fDefaultValue; }
            set { fDefaultValue = value; }
        }

        [XmlAttribute("size")]
        public int Size
        {
            get { return fSize; }
            set { fSize = value; }
        }

        [XmlAttribute("alias")]
        public string Alias
        {
            get { return fAlias; }
            set { fAlias = value; }
        }

        [XmlAttribute("format")]
        public string Format
        {
            get { return fFormat; }
            set { fFormat = value; }
        }

        public string Text
        {
            get
            {
                // Materializes the default first, so a parameter with only DefaultValue set
                // reports that default as text; null means there is neither a value nor a default.
                SetDefaultValue();
                if (fValue != null)
                {
                    return Convert.ToString(fValue);
                }

                return null;
            }
            set
            {
                // Clearing first means null or empty text leaves no value, so the next read falls
                // back to DefaultValue again.
                fValue = null;
                if (!String.IsNullOrEmpty(value))
                {
                    Value = value;
                }
            }
        }

        /// <summary>
        /// Runs only while no value is held and a default exists. It routes the default through the
        /// Value setter so the default is converted like any other input.
        /// </summary>
        private void SetDefaultValue()
        {
            if (fValue == null && fDefaultValue != null)
            {
                switch (DBType)
                {
                    case DbType.Date:
                    case DbType.Time:
                    case DbType.DateTime:
                        {
                            // For date and time types, the case-insensitive word "Now" stands for
                            // the current local time at the moment of the first read.
                            if (String.Compare(fDefaultValue, "Now", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                Value = DateTime.Now;
                                break;
                            }
                            Value = fDefaultValue;
                            break;
                        }

                    default:
                        {
                            Value = fDefaultValue;
                            break;
                        }
                }
            }
        }

        public object Value
        {
            get
            {
                SetDefaultValue();
                return fValue;
            }
            set
            {
                // Conversion depends on DBType; a failing conversion throws before assignment and
                // leaves the previous value in place.
                switch (DBType)
                {
                    case DbType.Binary:
                        fValue = value; break;
                    case DbType.Int32:
                        // Numbers are read with invariant formatting, so "1234" gives 1234, while
                        // text such as "1,234" or "abc" throws FormatException.
                        fValue = Convert.ToInt32(value, System.Globalization.NumberFormatInfo.InvariantInfo); break;
                    case DbType.Int64:
                        fValue = Convert.ToInt64(value, System.Globalization.NumberFormatInfo.InvariantInfo); break;
                    case DbType.String:
                    case DbType.AnsiString:
                        {
                            String strValue = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                            // The length limit is checked after conversion to text: with Size 255,
                            // a 300-character string throws ArgumentException and the value stays
                            // unchanged.
                            if (strValue.Length > fSize)
                            {
                                throw new ArgumentException(SR.StringIsLongerThanConfiguredSize(fName, fSize));
                            }
                            fValue = strValue;
                            break;
                        }

                    case DbType.Date:
                    case DbType.DateTime:
                    case DbType.Time:
                        {
                            // A DateTime is kept as is, and text is parsed with Format when one is
                            // set. Empty input with the default "Now" gives the current time, and
                            // anything else goes through Convert.ToDateTime with the current
                            // culture.
                            String strValue = value as string;
                            if (value is DateTime)
                            {
                                fValue = value;
                                break;
                            }
                            else if (fFormat.Length > 0 && strValue != null)
                            {
                                DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
                                dtfi.FullDateTimePattern = fFormat;
                                // Setting FullDateTimePattern to Format and parsing with "F" makes
                                // ParseExact require the text to match Format exactly, otherwise
                                // it throws FormatException.
                                fValue = DateTime.ParseExact(strValue, "F", dtfi);
                                break;
                            }
                            else if (String.IsNullOrEmpty(strValue) && String.Compare(fDefaultValue, "Now", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                fValue = DateTime.Now;
                            }
                            else
                            {
                                fValue = Convert.ToDateTime(value, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat);
                                break;
                            }
                            break;
                        }

                    default:
                        {
                            // Types without a case here, including Double for "float", are stored
                            // as text formatted with the current culture.
                            fValue = Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
                            break;
                        }


                }
            }
        }

        public DbType DBType
        {
            get
            {
                // Unknown type names, like the default "string", map to DbType.String.
                switch (Type)
                {
                    case "integer": return DbType.Int32;
                    case "biginteger": return DbType.Int64;
                    case "datetime": return DbType.DateTime;
                    case "string": return DbType.String;
                    case "ansistring": return DbType.AnsiString;
                    case "date": return DbType.Date;
                    case "time": return DbType.Time;
                    case "float": return DbType.Double;
                    case "binary": return DbType.Binary;
                    default: return DbType.String;
                }
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            // Copies every field directly and bypasses the setters; a reference-type value such as
            // a byte array is shared with the clone rather than duplicated.
            return new DBParameter()
            {
                fName = this.fName,
                fType = this.fType,
                fDirection = this.fDirection,
                fSize = this.fSize,
                fAlias = this.fAlias,
                fValue = this.fValue,
                fDefaultValue = this.fDefaultValue,
                fFormat = this.fFormat
            };
        }

        #endregion
    }
}
