using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Provide serialization object to store the odin views configuration xml file.
    /// </summary>
    [XmlRoot("odinview")]
    public class OdinViewConfiguration
    {
        /// <summary>
        /// Each list starts empty, so a file lacking the matching element yields an empty list
        /// rather than null.
        /// </summary>
        private List<OdinView> fViews;
        private List<OdinViewSelect> fSelects;
        private List<OdinLookupTable> fLookupTables;

        /// <summary>
        /// Constructor
        /// </summary>
        public OdinViewConfiguration()
        {
            fViews = new List<OdinView>();
            fSelects = new List<OdinViewSelect>();
            fLookupTables = new List<OdinLookupTable>();
        }

        /// <summary>
        /// List of views.
        /// </summary>
        [XmlArray("views")]
        [XmlArrayItem("view")]
        public List<OdinView> Views
        {
            get { return fViews; }
            set { fViews = value; }
        }

        /// <summary>
        /// List of selects.
        /// </summary>
        [XmlArray("selects")]
        [XmlArrayItem("select")]
        public List<OdinViewSelect> Selects
        {
            get { return fSelects; }
            set { fSelects = value; }
        }

        /// <summary>
        /// List of lookup tables
        /// </summary>
        [XmlArray("lookuptables")]
        [XmlArrayItem("lookuptable")]
        public List<OdinLookupTable> LookupTables
        {
            get { return fLookupTables; }
            set { fLookupTables = value; }
        }

        /// <summary>
        /// Return a OdinView by its name.
        /// </summary>
        /// <param name="viewName">
        /// Name of the view.
        /// </param>
        /// <returns>
        /// OdinView instance containing informatino about view.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if passed viewName is empty.
        /// </exception>
        public OdinView GetView(string viewName)
        {
            // An empty name is also rejected with ArgumentNullException, not only null.
            if(String.IsNullOrEmpty(viewName))
            {
                throw new ArgumentNullException("viewName");
            }

            // Unlike GetSelect and GetLookupTable, a view that is not found gives null instead of
            // an exception. Callers must check the result.
            return Views.Find(delegate(OdinView view) 
                {
                    // The match is case-insensitive under the current culture. With duplicate
                    // names, the first one in file order wins.
                    if(view.Name.Equals(viewName,StringComparison.CurrentCultureIgnoreCase))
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
        /// Return a OdinViewSelect by name
        /// </summary>
        /// <param name="name">
        /// Name of select
        /// </param>
        /// <returns>
        /// OdinViewSelect instance containing information about select.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if name is null/empty.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if select wasn't found.
        /// </exception>
        public OdinViewSelect GetSelect(string name)
        {
            if(String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            OdinViewSelect select = 
                Selects.Find(delegate(OdinViewSelect select2) 
                {
                    // Case-insensitive under the current culture; the first match in file order is
                    // used.
                    if(select2.Name.Equals(name,StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });

            // A missing select is treated as a configuration error, so the caller never receives
            // null.
            if(select == null)
            {
                throw new InvalidOperationException(SR.ErrorSelectElementNotFound(name));
            }

            return select;

        }

        /// <summary>
        /// Get lookup table by name
        /// </summary>
        /// <param name="lookupName">
        /// Name of lookup table
        /// </param>
        /// <returns>
        /// An instance of the OdinLookupTable class.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if lookupName is null/empty.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if lookuptable with the given name wasn't found.
        /// </exception>
        public OdinLookupTable GetLookupTable(string lookupName)
        {
            if (String.IsNullOrEmpty(lookupName))
            {
                throw new ArgumentNullException("lookupName");
            }

            OdinLookupTable table = 
                LookupTables.Find(delegate(OdinLookupTable lookupTable)
                                  {
                                      // Case-insensitive under the current culture; the first
                                      // table in file order wins.
                                      if(lookupTable.Name.Equals(lookupName,StringComparison.CurrentCultureIgnoreCase))
                                      {
                                          return true;
                                      }
                                      else
                                      {
                                          return false;
                                      }
                                  });

            // A missing lookup table throws rather than returning null.
            if(table == null)
            {
                throw new InvalidOperationException(SR.ErrorLookupTableNotFound(lookupName));
            }

            return table;
        }
    }
}
