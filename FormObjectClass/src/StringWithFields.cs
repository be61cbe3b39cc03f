/*
 * Holds text as an ordered list of string pieces and Field references, so text with embedded
 * fields can be rebuilt or inspected. Each accessor filters that one list: Elements copies it all,
 * NonEmptyElements drops blank strings, Fields and Strings pick one kind, and ToString renders
 * fields as bracketed names. The order of AddString and AddField calls is the order of the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FormObjectClass
{
    [Serializable ]
    public class StringWithFields
    {
        /// <summary>
        /// Filled only by the two Add methods; a null passed to either is stored too, but the
        /// filters below skip it because null fails the is checks.
        /// </summary>
        List<object> elements = new List<object>();

        public StringWithFields()
        {
        }

        public StringWithFields(string txt)
        {
            AddString(txt);
        }

        public void AddString(string txt)
        {
            elements.Add(txt);
        }

        public void AddField(Field field)
        {
            elements.Add(field);
        }

        public object[] Elements
        {
            get
            {
                // Returns a copy that includes any null entries, so changing the array leaves this
                // object unchanged.
                return elements.ToArray();
            }
        }

        public object[] NonEmptyElements
        {
            get
            {
                List<object> el = new List<object>();
                foreach (object o in elements)
                {
                    if (o is string)
                    {
                        string str = o as string;
                        // Strings that are empty or only whitespace, e.g. "  ", are dropped; every
                        // Field is kept.
                        if (str != null && !string.IsNullOrEmpty(str.Trim()))
                        {
                            el.Add(o);
                        }
                    }
                    else if (o is Field)
                    {
                        Field fld = o as Field;
                        if (fld != null)
                        {
                            el.Add(o);
                        }
                    }
                }
                return el.ToArray();
            }
        }

        public Field[] Fields
        {
            get
            {
                List<Field> fl = new List<Field>();
                foreach (object o in elements)
                {
                    if (o is Field)
                    {
                        Field fld = o as Field;
                        if (fld != null)
                        {
                            fl.Add(fld);
                        }
                    }
                }
                return fl.ToArray();
            }
        }

        public string[] Strings
        {
            get
            {
                List<string> sl = new List<string>();
                foreach (object o in elements)
                {
                    if (o is string)
                    {
                        string str = o as string;
                        if (str != null)
                        {
                            sl.Add(str);
                        }
                    }
                }
                return sl.ToArray();
            }
        }

        /// <summary>
        /// AddString("Hello ") followed by a fully qualified field City in set Addr gives "Hello
        /// [Addr.City]"; unqualified, it gives "Hello [City]".
        /// </summary>
        public override string ToString()
        {
            string res = "";
            foreach (object o in elements)
            {
                if (o is string)
                {
                    string str = o as string;
                    if (str != null)
                    {
                        res += str;
                    }                    
                }
                else if (o is Field)
                {
                    Field fld =o as Field;
                    if (fld != null)
                    {
                        res += fld.TextualRepresentation;
                    }                    
                }
            }
            return res;
        }

        /// <summary>
        /// Stops at the first Field; an empty list or a list of only strings returns false.
        /// </summary>
        public bool ContainsFields()
        {
            foreach (object o in elements)
            {
                if (o is Field && o is Field)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
