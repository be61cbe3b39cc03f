using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Provide serialization object to store information about a view.
    /// </summary>
    public class OdinView
    {
        private string fName;
        private string fSelectTables;
        private string fLookupTable;
        private List<OdinViewField> fFields;

        /// <summary>
        /// Constructor
        /// </summary>
        public OdinView()
        {
            // Set through the property, which creates the list the XML serializer fills.
            Fields = new List<OdinViewField>();
        }

        /// <summary>
        /// Name of the view
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// Tables to be used in selects.
        /// </summary>
        [XmlAttribute("selecttables")]
        public string SelectTables
        {
            get { return fSelectTables; }
            set { fSelectTables = value; }
        }

        /// <summary>
        /// Lookup tables to be used.
        /// </summary>
        [XmlAttribute("lookuptable")]
        public string LookupTable
        {
            get { return fLookupTable; }
            set { fLookupTable = value; }
        }

        /// <summary>
        /// Returns an OdinViewField instance by the given name.
        /// </summary>
        /// <param name="fieldName">
        /// Name of field.
        /// </param>
        /// <returns>
        /// An OdinViewField instance.
        /// </returns>
        public OdinViewField GetField(string fieldName)
        {
            if(string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }

            // Returns null when no field matches. Matching is case-insensitive under the current
            // culture.
            return Fields.Find(delegate(OdinViewField field)
                               {
                                   if(field.Name.Equals(fieldName,StringComparison.CurrentCultureIgnoreCase))
                                   {
                                       return true;
                                   }
                                   else
                                   {
                                       return false;
                                   }
                               });

        }

        /// <summary>
        /// Combine user view with original view.
        /// This allows developers to inject new columns into the user view,
        /// without adding this to each individual user's settings.
        /// </summary>
        /// <param name="userView">
        /// OdinView instance representing user's settings for view.
        /// </param>
        public void InitializeUserView(OdinView userView)
        {
            // With no user view, the original field list is kept unchanged.
            if (userView == null) return;

            // The result keeps the user's column order first, then appends fields the user's
            // settings do not yet know of. Example: original A,B,C with user C,A gives C,A,B.
            List<OdinViewField> newFields = new List<OdinViewField>();
            foreach (OdinViewField field in userView.Fields)
            {
                OdinViewField orgField = GetField(field.Name);
                // User fields that no longer exist in the original view are dropped.
                if (orgField != null)
                {
                    // only restore persistent attributes 
                    // (over-time, users can change)
                    orgField.ColumnSize = field.ColumnSize;
                    orgField.IsColumnVisible = field.IsColumnVisible;

                    newFields.Add(orgField);
                }
            }

            foreach (OdinViewField field in Fields)
            {
                // This lookup runs against the user's list, so a field already placed above is not
                // added twice.
                if (userView.GetField(field.Name) == null)
                {
                    newFields.Add(field);
                }
            }

            // The merged list contains the original field objects, now carrying the user's size
            // and visibility.
            Fields = newFields;

        }

        /// <summary>
        /// List of Odin Fields.
        /// </summary>
        [XmlArray("fields")]
        [XmlArrayItem("field")]
        public List<OdinViewField> Fields
        {
            get { return fFields; }
            set { fFields = value; }
        }
    }
}
