/*
 * Holds one form's identity data, its field sets and views keyed case-insensitively, and the root
 * of its form element tree. fillUsedFields walks that tree and counts how many questions answer
 * with each Field. hasDoubleUsedFields and listQuestionsForUsedField then read those counts and
 * the same tree to report a field used by more than one question. The tree must be assigned
 * through formObject before fillUsedFields is called, or nothing is counted.
 */
using System;
using System.Collections.Generic;

namespace FormObjectClass
{
    [Serializable]
    public class FormObject
    {
        private UInt32 myid;
        private string myname;
        private string mypath;
        private string myrevision;
		private ElementForm myformobj;
		private Dictionary<string, FieldSet> myFieldSets;
		private Dictionary<string, View> myViews;
		/// <summary>
		/// Maps each Field to the number of questions using it; Field overrides neither Equals nor
		/// GetHashCode, so counts are kept per instance, not per name.
		/// </summary>
		private Dictionary<Field, UInt32> myUsedFields;

        public FormObject(UInt32 pid, string pname, string ppath, string prevision)
        {
            myid = pid;
            myname = pname;
            mypath = ppath;
            myrevision = prevision;
			myformobj = null;
			myFieldSets = new Dictionary<string,FieldSet>(StringComparer.OrdinalIgnoreCase);
			myViews = new Dictionary<string,View>(StringComparer.OrdinalIgnoreCase);
			myUsedFields = new Dictionary<Field,UInt32>();
		}

		/// <summary>
		/// Replaces the whole dictionary, so lookups then use whatever comparer the passed
		/// dictionary was built with.
		/// </summary>
		public bool setFieldSets(Dictionary<string, FieldSet> pFieldSets)
		{
			myFieldSets = pFieldSets;
			return true;
		}

		public Dictionary<string, FieldSet> FieldSets
		{
			get
			{
				return myFieldSets;
			}
		}
		
		/// <summary>
		/// Returns null when either argument is null, the set is missing or the set has no field of
		/// that name.
		/// </summary>
		public Field getField (string setKey, string fieldName)
		{
			if (setKey==null || fieldName==null || !myFieldSets.ContainsKey(setKey))
			{
				return null;
			}
			
			return myFieldSets[setKey].getField(fieldName);
		}

		private bool addView(View pView)
		{
			if (myViews.ContainsKey(pView.AsKey))
			{
				// already exists, reject
				return false;
			}

			myViews.Add(pView.AsKey, pView);
			return true;
		}

		public bool setViews(Dictionary<string, View> pViews)
		{
			myViews = pViews;
			return true;
		}

		private bool hasView(string pViewKey)
		{
			return myViews.ContainsKey(pViewKey);
		}

		private View getViewByKey(string pViewKey)
		{
			if (pViewKey==null || !hasView(pViewKey))
			{
				return null;
			}
			return myViews[pViewKey];
		}

		/// <summary>
		/// Returns 0 when the key is null or unknown.
		/// </summary>
		public UInt32 getViewIdByKey (string pViewKey)
		{
			if (pViewKey==null || !hasView(pViewKey))
			{
				return 0;
			}
			return myViews[pViewKey].Id;
		}

		public Dictionary<string, View> Views
		{
			get
			{
				return myViews;
			}
		}

        public UInt32 Id
        {
            get
            {
                return myid;
            }
            set
            {
                myid = value;
            }
        }

        public string Name
        {
            get
            {
                return myname;
            }
            set
            {
                myname = value;
            }
        }

        public string Path
        {
            get
            {
                return mypath;
            }
            set
            {
                mypath = value;
            }
        }

        public string Revision
        {
            get
            {
                return myrevision;
            }
            set
            {
                myrevision = value;
            }
        }

		public ElementForm formObject
		{
			get
			{
				return myformobj;
			}
			set
			{
				myformobj = value;
			}
		}

		public void addUsedField(Field fld)
		{
			if (myUsedFields.ContainsKey(fld))
			{
				myUsedFields[fld]++;
			}
			else
			{
				myUsedFields.Add(fld, 1);
			}
		}

		/// <summary>
		/// Decrements, and drops the entry instead of reaching 0, so findNumberUsedField then
		/// reports 0.
		/// </summary>
		public void removeUsedField(Field fld)
		{
			if (myUsedFields.ContainsKey(fld))
			{
				if (myUsedFields[fld]>1)
				{
					myUsedFields[fld]--;
				}
				else
				{
					myUsedFields.Remove(fld);
				}
			}
		}

		public UInt32 findNumberUsedField(Field fld)
		{
			if (!myUsedFields.ContainsKey(fld))
			{
				return 0;
			}
			return myUsedFields[fld];
		}

		/// <summary>
		/// The ref arguments are overwritten only when some count exceeds 1; otherwise they keep
		/// the caller's values. If several fields qualify, the last one met while enumerating the
		/// dictionary is reported.
		/// </summary>
		public bool hasDoubleUsedFields(ref string fieldname, ref string questions)
		{
			bool result = false;
			Field doubleUsed = null;

			foreach (Field currFld in myUsedFields.Keys)
			{
				if (myUsedFields[currFld]>1)
				{
					doubleUsed = currFld;
					result = true;
				}
			}

			if (result)
			{
				fieldname = doubleUsed.Name;
				questions = listQuestionsForUsedField(doubleUsed);
			}

			return result;
		}

		/// <summary>
		/// Depth-first over the children: groups are searched recursively, and each question whose
		/// Answer equals fld adds its name, separated by "; " through the shared ref flag first.
		/// </summary>
		private string listQuestionsForUsedFieldChildren(ElementBase formelement, Field fld, ref bool first, bool last)
		{
			string retstr = "";

			if (formelement!=null && formelement.Children!=null)
			{
				foreach (ElementBase b in formelement.Children)
				{
					if (b is ElementGroup)
					{
						retstr += listQuestionsForUsedFieldChildren(b,fld,ref first,last);
					}

					if (b is ElementQuestion)
					{
						ElementQuestion bb = (b as ElementQuestion);
						if (bb!=null && bb.Answer!=null && bb.Answer.Equals(fld))
						{
							// Once this level's text reaches 1024 characters, further matches add
							// "  etc." instead of names.
							if (retstr.Length<1024)
							{
								if (!first)
								{
									retstr += "; ";
								}
								else
								{
									first = false;
								}

								// Names over 40 characters are cut, e.g. a 50-character name
								// becomes its first 40 characters plus "...".
								if(bb.Name.ToString().Length>40)
								{
									retstr += bb.Name.ToString().Substring(0,40) + "...";
								}
								else
								{
									retstr += bb.Name;
								}
							}
							else if(!last)
							{
								retstr += "  etc.";
								last = true;
							}
						}
					}
				}
			}

			return retstr;
		}

		public string listQuestionsForUsedField (Field fld)
		{
			bool first = true;
			return listQuestionsForUsedFieldChildren( myformobj, fld, ref first, false );
		}

		/// <summary>
		/// Does not clear myUsedFields first, so each call adds to the existing counts.
		/// </summary>
		private void fillUsedFieldsChildren(ElementBase formelement)
		{
			if (formelement!=null && formelement.Children!=null)
			{
				foreach (ElementBase b in formelement.Children)
				{
					if (b is ElementGroup)
					{
						fillUsedFieldsChildren(b);
					}

					if (b is ElementQuestion)
					{
						ElementQuestion bb = (b as ElementQuestion);
						if (bb!=null && bb.Answer!=null)
						{
							Field fld = bb.Answer;
							addUsedField(fld);
						}
					}
				}
			}
		}

		public void fillUsedFields ()
		{
			fillUsedFieldsChildren(myformobj);
		}
    } // FormObject
} // namespace  FormObjectClass
