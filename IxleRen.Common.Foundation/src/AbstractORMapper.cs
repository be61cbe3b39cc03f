using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Text;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Shared base for mappers that turn repository rows (item, type-specific attribute, relation
	/// attribute and reference rows) into RepositoryItem objects and write changes back into typed
	/// DataSets. Derived mappers supply the table names, primary keys, typed DataSet and stored
	/// procedure names; the base getters for these throw NotImplementedException.
	/// </summary>
	public abstract class AbstractORMapper : AbstractMapper
	{
		#region static properties

		/// <summary>
		/// Postfix der History-Tabellen, -Sichten und -Prozeduren
		/// </summary>
		private const string fCONST_HistoryPostfix = "_H";

		/// <summary>
		/// Datenbankwert für true
		/// </summary>
		public const char DB_TRUE = 'y';

		/// <summary>
		/// Datenbankwert für false
		/// </summary>
		public const char DB_FALSE = 'n';

		/// <summary>
		/// Datenbankwert für eine variable Relation
		/// </summary>
		public const char DB_VARIABLE_RELATION = 'v';

		/// <summary>
		/// Datenbankwert für ein vom Elternelement abhängiges Element
		/// </summary>
		public const char DB_PARENT_DEPENDANT = 'p';

		/// <summary>
		/// Leerstring in der Datenbank
		/// </summary>
		public const string DB_EMPTY_STRING = " ";

		/// <summary>
		/// Eine bestimmte Zeitpunkt in der Vergangenheit
		/// </summary>
		public static readonly DateTime DB_EMPTY_DATETIME = new DateTime(1900, 1, 1);
		
		#endregion static properties

		/// <summary>
		/// Konstruktor
		/// </summary>
		protected AbstractORMapper()
		{
		}

		#region static methods

		/// <summary>
		/// Konvertiert einen char-Wert aus der DB in den entsprechenden Wert als bool
		/// </summary>
		/// <param name="character">char-Wert aus der DB</param>
		/// <returns>der entsprechende bool-Wert</returns>
		public static bool ConvertCharToBool(char character)
		{
			return StrUtil.CharToBoolean(character, false);
		}

		/// <summary>
		/// Konvertiert einen Bool-Wert in den entsprechenden character für die DB
		/// </summary>
		/// <param name="boolean">Der bool-Wert der konvertiert werden soll</param>
		/// <returns>Der entsprechend char-Wert</returns>
		public static char ConvertBoolToChar(bool boolean)
		{
			//es ist definiert, dass false auf 'n' und True auf 'y' gemappt wird
			return boolean ? DB_TRUE : DB_FALSE;
		}

		/// <summary>
		/// Wandelt den Strings des parameter in einen Leerstring um, wenn der Parameter " " ist,
		/// ansonsten wird der String so zurückgegeben wie er ist. Es wird _kein_ neuer String erzeugt.
		/// </summary>
		/// <param name="dbString">Der String der evaluiert werden soll.</param>
		/// <returns></returns>
		public static string ConvertToEmptyString(string dbString)
		{
			// Only a single blank " " is mapped to an empty string; a null argument throws.
			// Example: " " becomes "", and "  " (two blanks) stays as it is.
			if (dbString.CompareTo(DB_EMPTY_STRING) == 0)
			{
				return String.Empty;
			}
			else
			{
				return dbString;
			}
		}

		/// <summary>
		/// Wendet das Konzept des Leerstrings an.
		/// </summary>
		/// <param name="String">Der String der auf einen Leerstring untersucht wird.</param>
		/// <returns>Der mappbare String.</returns>
		public static string ConvertFromEmptySting(string String)
		{
			// Counterpart of ConvertToEmptyString: an empty string is stored as a single blank "
			// ". A null argument throws.
			if (String.Length == 0)
			{
				return DB_EMPTY_STRING;
			}
			else
			{
				return String;
			}
		}

		/// <summary>
		/// Konvertiert einen DateTime-Wert aus der Datenbank zu einem .Net-DateTime.
		/// </summary>
		/// <param name="dbDate">Der DB-Wert</param>
		/// <returns>Das .Net-DateTime</returns>
		public static DateTime? ConvertToDateTime(DateTime dbDate)
		{
			// 1 Jan 1900 is the stored value for "no date" and is returned as null.
			if (dbDate.CompareTo(DB_EMPTY_DATETIME) == 0)
			{
				return null;
			}
			else
			{
				return dbDate;
			}
		}

		/// <summary>
		/// Identifiziert die Objekttypen, die im Attribut 'canremovereffromcustomrecord=true' definiert sind.
		/// </summary>
		/// <returns>Liste mit Refrenztypen als short</returns>
		public static List<short> GetRefTypesToRemove(AbstractORMapper mapper)
		{
			List<short> allowed = new List<short>();

			foreach (IxleRenPropertyDescriptor descriptor in mapper.PropertyCollection)
			{
				//all attributes that were found, need to be in the coollections
				if (descriptor.RemoveReferenceFromCustomRecord)
				{
					// For these descriptors DefaultValue holds the reference type; it is unboxed
					// to short, so it must be a boxed short.
					allowed.Add((short)descriptor.DefaultValue);
				}
			}
			return allowed;

		}
		#endregion static methods

		#region memeber functions
		/// <summary>
		/// Gibt den Namen der DataTable mit dem übergebenen Index zurück.
		/// Definiert nur einen entsprechendnn 'case' Eintrag.
		/// </summary>
		/// <param name="sourceTable">DataSourceTable</param>
		/// <returns>the database-table-name</returns>
		public string GetDataTableNameForSourceIndex(RepositoryTable sourceTable)
		{
			string dataTableName = null;
			switch (sourceTable)
			{
				case RepositoryTable.Item:
					dataTableName = CommonAttributeDataTableName;
					break;
				case RepositoryTable.SpecificItem:
					dataTableName = SpecificAttributeDataTableName;
					break;
				case RepositoryTable.RelationAttribute:
					dataTableName = RelationAttributeDataTableName;
					break;
				default:
					// Only Item, SpecificItem and RelationAttribute have a data table; any other
					// value throws.
					throw new ArgumentOutOfRangeException("sourceTable");
			}
			return dataTableName;
		}
		/// <summary>
		/// Sucht alle Descriptoren, in der ein Datenbak Element hinterlegt ist.
		/// </summary>
		/// <param name="sourceTable">Die Tabelle aus der die Descriptoren kommen sollen.</param>
		/// <returns></returns>
		public PropertyDescriptorCollection FindAllPropertiesHavingDataTableIndex(RepositoryTable sourceTable)
		{

			List<IxleRenPropertyDescriptor> collection = new List<IxleRenPropertyDescriptor>();

			foreach (IxleRenPropertyDescriptor descriptor in this.PropertyCollection)
			{
				if (descriptor.DataTableIndex == sourceTable)
				{
					collection.Add(descriptor);
				}
			}

			return new PropertyDescriptorCollection(collection.ToArray(), true);

		}
		/// <summary>
		/// Returns the columnname as it is in the Database for a certain attribute.
		/// </summary>
		/// <param name="alias">the alias</param>
		/// <returns>columnname in database</returns>
		public string GetDataBaseColumNameForAlias(string alias)
		{
			// get the propertydescriptor
			IxleRenPropertyDescriptor descriptor = GetPropertyDescriptorByAlias(alias);

			// get the datacolum
			DataSet typedDataSet = CreateTypedDataSet();

			// get the name of the table for the specific Index in the propertydescriptor
			string tableName = GetDataTableNameForSourceIndex(descriptor.DataTableIndex);

			// got from the dataset the exact table by the name 
			// get the columnname in the database by the index stored in the descriptor
			return typedDataSet.Tables[tableName].Columns[descriptor.DataColumnIndex].ColumnName;
		}

		#endregion member functions

		#region virtual methods

		/// <summary>
		/// Services to inttype-masked RepItem-Classes
		/// </summary>
		public virtual IxleRenObjectType ObjectType { get { return IxleRenObjectType.NotDefined; } }

		/// <summary>
		/// Erzeugt ein Item dieses Typs aus einer Zeile aus der CommonAttributeTable, der SpecificAttributeTable und
		/// der RefernceTable. Übernimmt dabei den DBID, OID, VersionNr, Object Status des Item sowie die gemappten Attribute
		/// und Referenzen in den jeweiligen RepositoryItem.
		/// </summary>
		/// <param name="itemRow">DataRow aus der ItemDataTable ("CommonAttributeTable") mit den Datenbank-Felder, die explizit von den ItemMaps verwaltet werden je Typ</param>
		/// <param name="attributeRow">DataRow aus der EntityDataTable ("SpecificAttributeDataTableName") mit den Datenbank-Feldern, die je Typ specifisch sind und nicht vom ItemMap verwaltet werden</param>
		/// <param name="referenceRows">DataRow-Array aus der ReferencesDataTable ("ReferenceDataTableName")</param>
		/// <param name="parentRelationId">die DbId des RelationItemAttribute mit dem der neue Item verbunden ist (null erlaubt)</param>
		/// <param name="inheritAttributes">der Services importiert Attribute direkt in den Context, ohne sie zu persisiern.</param>
		/// <returns>ein vollständig gefülltes Ergebnis</returns>
		public virtual RepositoryItem CreateItem(
			DataRow itemRow,
			DataRow attributeRow,
			DataRow relationAttributeRow,
			DataRow[] referenceRows,
			long? parentRelationId,
			bool inheritAttributes,
			string parentRelationOId,
			string externalChildId)
		{

			try
			{
				RepositoryItem repItem = new RepositoryItem(this.ObjectType);
				// ITM_DBID and ITM_OID are read without a DBNull check, so a row without them
				// throws. The catch below wraps the error with the DbId.
				repItem.DatabaseId = (long)itemRow["ITM_DBID"];

				object value = itemRow["ITM_REVISION"];
				if (!DBNull.Value.Equals(value))
				{
					// The revision is only kept when the row carries the "H" extended property.
					// Otherwise it is set to -1, which the SpecificAttributeDataTableName
					// description gives as the revision of a current element.
					if (DataSetUtils.ExtendedPropertyKeyExists(itemRow, "H"))
					{
						repItem.RevisionNumber = Convert.ToInt64(value);
					}
					else
					{
						repItem.RevisionNumber = -1;
					}
				}
				
				value = itemRow["ITM_VERSION_NR"];
				if (!DBNull.Value.Equals(value))
					repItem.VersionNumber = Convert.ToInt32(value);

				//attribut is no default value
				value = itemRow["ITM_IS_DELETED"];
				// None is the value kept for a null column and for any flag character other than
				// 'n', 'v' or 'y'.
				repItem.IsDeleted = RepositoryDeletedState.None;

				if (!DBNull.Value.Equals(value))
				{
					char val = (char)value;
					switch (val)
					{
						case DB_FALSE:			// n=false ... the element is not deleted
							repItem.IsDeleted = RepositoryDeletedState.NoDeleted;
							break;

						case DB_VARIABLE_RELATION:
							repItem.IsDeleted = RepositoryDeletedState.VariableRelation;
							break;

						case DB_TRUE:				// y=true  ... the element is marked as deleted in the repository
							repItem.IsDeleted = RepositoryDeletedState.Deleted;
							break;

						default:				// everything else 
							repItem.IsDeleted = RepositoryDeletedState.None;
							break;

					}
				}

				foreach (IxleRenPropertyDescriptor property in PropertyCollection)
				{
					// Relation properties are only filled when the item is loaded through a parent
					// relation (parentRelationId set). Otherwise they are not set on the item at
					// all.
					if ((!property.IsRelationProperty) ||
						(parentRelationId != null))
					{
						//es gibt einen Index für den Datenbank-Mapping
						if (property.HasValidORMappingInfo)
						{
							//if this property is a repository-reference set the found reference
							if (property.IsRepositoryReference)
							{
								RepositoryReferenceType referenceType = (RepositoryReferenceType)property.DefaultValue;
								value = ReadRepositoryReference(referenceRows, referenceType, property.Alias);
							}
							else if (property.IsRelationProperty)
							{
								//that means, the values are also maybe parent dependent
								if (relationAttributeRow != null)
								{ 
									value = ReadAttribute(itemRow, attributeRow, relationAttributeRow, property.DataTableIndex, property.DataColumnIndex, property.PropertyType);
								}
								else
								{
									value = property.DefaultValue;
								}
							}
							else
							{
								try
								{
									value = ReadAttribute(itemRow, attributeRow, relationAttributeRow, property.DataTableIndex, property.DataColumnIndex, property.PropertyType);
								}
								catch (Exception exc)
								{

									// just for debugging
									exc.ToString();
									// rethrow
									throw;
								}
							}

							repItem.SetAttribute(property.Alias, value);
						}
						else if (property.IsComplexProperty)
						{
							value = ReadComplexAttribute(attributeRow, referenceRows, property);
							repItem.SetAttribute(property.Alias, value);
						}
						else
						{
							// A property with no mapping and the alias "childid" (compared
							// ignoring case) takes the value passed in as externalChildId and not
							// its default.
							if (property.Alias.Equals("childid", StringComparison.InvariantCultureIgnoreCase))
							{
								repItem.SetAttribute("childid", externalChildId);
							}
							else
							{
								// no mapping-information -> take default
								repItem.SetAttribute(property.Alias, property.DefaultValue);
							}
						}
					} // attribute isRelationAttribute && parentId===0
				}
				repItem.InheritAttributes = inheritAttributes;
				repItem.ParentRelationId = parentRelationId;
				repItem.ParentRelationObjectId = parentRelationOId;
				repItem.ObjectId = (string)itemRow["ITM_OID"];
				return repItem;
			}
			catch (Exception createException)
			{
				// The error message reads ITM_DBID again. If that column itself caused the
				// failure, this throws again, and that exception replaces the wrapped one.
				StringBuilder sb = new StringBuilder("DbId: ");
				sb.Append((long)itemRow["ITM_DBID"]);
				sb.Append(" / ParentRelationId: ");
				if (parentRelationId != null)
				{
					sb.Append(parentRelationId.Value);
				}
				else
				{
					sb.Append("-");
				}
				throw new InvalidOperationException(SR.RepCreateItemFailed(sb.ToString()), createException);
			}
		}

		/// <summary>
		/// Erzeugt ein RelationItemAttribute dieses Typs aus einem DataRow aus der RelationItemTable.
		/// Übernimmt dabei das DBID, die Kind-OID und die Kind-DBID des RelationItemAttribute。
		/// </summary>
		/// <param name="sourceSet">DataSource-DataSet für den Relations-Kontext</param>
		/// <param name="parentRelationId">die DbId des RelationItemAttribute mit dem der neue Item verbunden ist (null erlaubt)</param>
		/// <param name="inheritAttributes">der Services importiert Attribute direkt in den Context, ohne sie zu persisiern.</param>
		/// <returns>ein vollständig gefülltes Ergebnis</returns>
		public virtual RepositoryItem CreateItem(DataSet sourceSet, long? parentRelationId, bool inheritAttributes, string parentRelationOId, string externalChildId)
		{
			// get the first row of the Common-Attribute-Table
			DataRow itemRow = sourceSet.Tables[this.CommonAttributeDataTableName].Rows[0];

			// get the first row of the Specific-Attribute-Table
			DataRow attributeRow = sourceSet.Tables[this.SpecificAttributeDataTableName].Rows[0];

			// get the first row of the RelationAttribute-Table
			DataRow relationAttributeRow = null;
			if (RelationAttributeDataTableName != null)
			{
				DataTable relationDataTable = sourceSet.Tables[RelationAttributeDataTableName];
				// Only exactly one relation row is used. Zero or several rows leave
				// relationAttributeRow null, and relation properties then take their defaults.
				if (relationDataTable.Rows.Count == 1)
				{
					relationAttributeRow = relationDataTable.Rows[0];
				}
			}

			DataRow[] referenceRows = null;
			// get from the reference table the specific reference
			if (ReferenceDataTableName != null)
			{
				// The reference rows are copied into an array so CreateItem can search them by
				// type. Without a reference table name, referenceRows stays null.
				DataRowCollection tableRows = sourceSet.Tables[ReferenceDataTableName].Rows;
				referenceRows = new DataRow[tableRows.Count];
				tableRows.CopyTo(referenceRows, 0);
			}
			// create an item und return it
			return CreateItem(itemRow, attributeRow, relationAttributeRow, referenceRows, parentRelationId, inheritAttributes, parentRelationOId, externalChildId);
		}

		/// <summary>
		/// Liest einen Wert aus einem DataSet.
		/// </summary>
		/// <param name="descriptor">Der PropertyDescriptor des Attributes</param>
		/// <param name="set">Das DataSet-Objekt</param>
		/// <param name="value">Der ausgelesene Wert</param>
		/// <returns>kommt ein DataSet, so ist es true ansonsten false</returns>
		private bool ReadFromDataSet(IxleRenPropertyDescriptor descriptor,
									DataSet set,
									out object value)
		{
			bool found = true;
			value = null;

			//es gibt einen Index für den Datenbank-Mapping
			if (descriptor.IsRepositoryReference)
			{
				RepositoryReferenceType referenceType = (RepositoryReferenceType)descriptor.DefaultValue;
				value = ReadRepositoryReferenceFromDataSet(set, referenceType, descriptor.Alias);
			}
			else if (descriptor.HasValidORMappingInfo)
			{
				value = ReadAttributeFromDataSet(set,
									descriptor.DataTableIndex,
									descriptor.DataColumnIndex,
									descriptor.PropertyType,
									out found);
			}
			else
			{
				//wenn nicht keinen Mapping-Index hat muss es entweder eine Referenz sein
				// oder ein Fehlerfall
				throw new InvalidOperationException(SR.IndexNegativ(descriptor.Alias));
			}


			return found;
		}

		/// <summary>
		/// Liest einen Attributwert aus einem Dataset aus.
		/// </summary>
		/// <param name="set">Das DataSet</param>
		/// <param name="dataTable">Die Datatable</param>
		/// <param name="dataColumnIndex">Die Spalte mit dem Wert</param>
		/// <param name="propertyType">Der DataType der Spalte</param>
		/// <param name="found">Wird auf true gesetzt , wenn Wert gefunden wird, ansonsten false.</param>
		/// <returns></returns>
		private object ReadAttributeFromDataSet(DataSet set,
												RepositoryTable dataTable,
												int dataColumnIndex,
												Type propertyType,
												out bool found)
		{
			object value = null;
			found = true;

			DataTable tbl = set.Tables[GetDataTableNameForSourceIndex(dataTable)];

			// An empty table sets found to false instead of throwing, so callers can tell "no row"
			// apart from a stored null value.
			if (tbl.Rows.Count == 0)
			{
				found = false;
			}
			else
			{
				//der Wert wird aus der einzigen Zeile genommen
				value = tbl.Rows[0][dataColumnIndex];

				//falls zuviel char-Werten durch die Datenbank gewandert sind, wird sie hier abgeschnitten
				// Boole'sche Werte werden als Char in der DB mit y /n gemappt
				if (value.GetType() == typeof(Char) && propertyType == typeof(Boolean))
				{
					value = ConvertCharToBool((char)value);
				}
				else if (propertyType == typeof(string))
				{
					value = ConvertToEmptyString(value.ToString());
				}
				else if (propertyType.IsEnum)
				{
					value = Enum.ToObject(propertyType, value);
				}
			}
			return value;
		}

		/// <summary>
		/// Ließt ein Attribut aus einem Datarow aus.
		/// </summary>
		/// <param name="itemRow">ITEM-Zeile</param>
		/// <param name="attributeRow">ATTRIBUT-Zeile</param>
		/// <param name="relationAttributeRow">Relation-Attribut-Zeile</param>
		/// <param name="dataTableIndex">Die Datatable</param>
		/// <param name="dataColumnIndex">Die Datencolum</param>
		/// <param name="propertyType">Die Klasse des Attributes</param>
		/// <returns>Der eigentliche Wert</returns>
		private object ReadAttribute(DataRow itemRow,
									DataRow attributeRow,
									DataRow relationAttributeRow,
									RepositoryTable dataTableIndex,
									int dataColumnIndex,
									Type propertyType)
		{
			object value = null;
			switch (dataTableIndex)
			{
				case RepositoryTable.Item:
					value = itemRow[dataColumnIndex];
					break;

				case RepositoryTable.SpecificItem:
					value = attributeRow[dataColumnIndex];
					break;

				case RepositoryTable.RelationAttribute:
					value = relationAttributeRow[dataColumnIndex];
					break;
			}
			//falls zuviel char-Werten durch die Datenbank gewandert sind, wird sie hier abgeschnitten
			// Boole´sche Werte werden als CHAR in der DB abgebildet y / n
			if (value.GetType() == typeof(Char) && propertyType == typeof(Boolean))
			{
				value = ConvertCharToBool((char)value);
			}
			else if (propertyType == typeof(string))
			{
				value = ConvertToEmptyString(value.ToString());
			}
			else if (propertyType.IsEnum)
			{
				value = Enum.ToObject(propertyType, value);
			}

			return value;
		}

		/// <summary>
		/// Ermittelt im referenceRows-Array nach einer Referenz mit dem gegebenen RepositoryReferenceType
		/// </summary>
		/// <param name="referenceRows">Ein Array von DataRows</param>
		/// <param name="refType">Der gesuchte Referenztyp</param>
		/// <returns>Die gefundene Referenz als RepositoryReference</returns>
		private object ReadRepositoryReference(DataRow[] referenceRows,
											   RepositoryReferenceType refType,
											   string alias)
		{
			int numFound = 0;
			DataRow foundRow = null;

			// Every row is counted instead of stopping at the first match, so duplicates of the
			// same reference type are found and rejected below.
			for (int i = 0; i < referenceRows.Length; i++)
			{
				if ((RepositoryReferenceType)referenceRows[i]["ITR_REFERENCE_TYPE_DBID"] == refType)
				{
					numFound += 1;
					if (numFound == 1)
					{
						// 1st occurence
						foundRow = referenceRows[i];
						//don't break here as a datatable might not be unquie if whre isn't a primary key
					}
				}
			}

			object value;
			switch (numFound)
			{
				// not found
				case 0:
					value = null;
					break;
				// found exactly once
				case 1:
					value = RepositoryReference.CreateReferenceFromDataRow(foundRow);
					break;
				default:
					throw new InvalidOperationException(SR.SameRepositoryReference(alias));
			}

			return value;
		}

		private object ReadRepositoryReferenceFromDataSet(DataSet set,
													RepositoryReferenceType RefType,
													string alias)
		{
			//abfrage
			string strAbfrage = String.Format("ITR_REFERENCE_TYPE_DBID = {0}", (short)RefType);
			//abfrage ergebnis
			DataRow[] rows = set.Tables[ReferenceDataTableName].Select(strAbfrage);

			object value = null;
			switch (rows.Length)
			{
				// not found
				case 0:
					value = null;
					break;
				// found exactly once
				case 1:
					value = RepositoryReference.CreateReferenceFromDataRow(rows[0]);
					break;
				default:
					throw new InvalidOperationException(SR.SameRepositoryReference(alias));
			}

			return value;
		}
		#endregion Methods

		#region virtual methods

		/// <summary>
		/// Ermittelt den mit dem gegebenen AttributAlias assoziierten Wert
		/// aus dem gegebenen Datenset set. Dabei wird anhand des AttributAlias der mit dem AttributAlias
		/// assozierte PropertyDescriptor aus der Collection PropertyDescriptorCollection bestimmt,
		/// anhand des ermittelten PropertyDescriptor sich schlussendlich der gewünschte Wert
		/// aus dem Datenset bestimmen lässt.
		/// </summary>
		/// <param name="attributeAlias">der gegebene AttributAlias</param>
		/// <param name="set">das gegebene Datenset set</param>
		/// <returns></returns>
		public virtual object ReadAttributeValue(string attributeAlias, DataSet set)
		{
			if (string.IsNullOrEmpty(attributeAlias))
				throw new ArgumentException(SR.ParameterNotSet, "descriptorAlias");

			IxleRenPropertyDescriptor theDescriptor = GetPropertyDescriptorByAlias(attributeAlias);

			object value;
			
			if (!ReadFromDataSet(theDescriptor, set, out value))
				throw new ArgumentException(SR.AttributeNotFound);

			return value;
		}

		/// <summary>
		/// Aktualisiert einen DataSet-Wert
		/// </summary>
		/// <param name="updateSet">Das DataSet-Objekt</param>
		/// <param name="attributeAlias">Der Alias des zu aktualisierenden Attributs</param>
		/// <param name="newValue">Der neue Wert des zu aktualisierenden Attributs</param>
		public virtual void UpdateItemAttribute(DataSet updateSet,
												string attributeAlias,
												object newValue)
		{
			if (updateSet == null)
				throw new ArgumentNullException("updateSet");

			if (string.IsNullOrEmpty(attributeAlias))
				throw new ArgumentException(SR.ParameterNotSet, "attributeAlias");

			bool setRefIndicator = false;

			RepositoryReferenceType setRefType = 0;
			
			DataTable dataTableToUpdate = null;
			int dataColumnIndex = -1;
			Type attributePropertyType = null;

			// An alias with a dot, such as "host.child", addresses a property of a complex
			// component. Everything before the first dot is the host alias, everything after it is
			// the child alias.
			int periodIndex = attributeAlias.IndexOf('.');

			// ist es um eine Kindmapping?
			if (periodIndex != -1)
			{
				// das Kind hat einen Index von 0 bis Index-1
				string hostAlias = attributeAlias.Substring(0, periodIndex);
				string childAlias = attributeAlias.Substring(periodIndex + 1);

				IxleRenPropertyDescriptor attributeDescriptor =
					GetPropertyDescriptorByAlias(hostAlias);

				if (attributeDescriptor == null)
					throw new ArgumentException(SR.UnknownAlias(hostAlias));

				IxleRenPropertyDescriptor childDescriptor =
					ContextService.GetComponentMapper((IxleRenComponentType)attributeDescriptor.DefaultValue).GetPropertyDescriptorByAlias(childAlias);
				
				if (childDescriptor == null)
					throw new ArgumentException(SR.UnknownAlias(childAlias));

				if (childDescriptor.IsRepositoryReference)
				{
				    setRefIndicator = true;
					setRefType = (RepositoryReferenceType)childDescriptor.DefaultValue;
				}
				else
				{
					dataTableToUpdate = updateSet.Tables[SpecificAttributeDataTableName];
					// Non-reference child properties of a component live in columns of the
					// type-specific attribute row. The host's ComplexPropertyMapping gives their
					// column index; -1 means the value is not stored, and the write is then
					// skipped.
					dataColumnIndex = attributeDescriptor.ComplexPropertyMapping.GetDatabaseMapping(childAlias);
					attributePropertyType = childDescriptor.PropertyType;
				}
			}
			// es ist eine Eigenschaft des Objekts selbst
			else
			{
				IxleRenPropertyDescriptor attributeDescriptor =
					GetPropertyDescriptorByAlias(attributeAlias);

				if (attributeDescriptor == null)
				{
					throw new ArgumentException(SR.MapperHasNoAttribute(GetType().Name, attributeAlias));
				}
				if (attributeDescriptor.IsRepositoryReference)
				{
					setRefIndicator = true;
					setRefType = (RepositoryReferenceType)attributeDescriptor.DefaultValue;

					// wenn newValue gesetzt -> mit reftyp des mappers vergleichen
					if (newValue != null)
					{
						RepositoryReference theReference = (RepositoryReference)newValue;

						if (setRefType != theReference.ReferenceTypeDbId)
						{
							throw new InvalidOperationException(
								$"Fehler für das Attribut '{attributeDescriptor.Alias}' des Mappers '{GetType().Name}': der übergebene Referenztyp '{theReference.ReferenceTypeDbId.ToString()}' ist nicht identisch mit der Angabe im Mapper ('{setRefType.ToString()}')");
						}
					}
				}
				else if (attributeDescriptor.IsComplexProperty)
				{
					// A complex property can only be cleared as a whole here. Clearing removes the
					// references of its children and sets every mapped child column back to its
					// default value.
					if (newValue != null)
					{
						throw new InvalidOperationException(
							$"für das komplexe Attribut '{attributeDescriptor.Alias}' des Mappers '{GetType().Name}' kann hier nur eine Null-Referenz übergeben werden");
					}

					// die komplexe Eigenschaft ist hier im DataSetmultipliziert.
					// kann die ge-null-et werden

					AbstractComponentMapper mapper =
						ContextService.GetComponentMapper((IxleRenComponentType)attributeDescriptor.DefaultValue);

					ComplexPropertyInfo cpi = attributeDescriptor.ComplexPropertyMapping;
					DataRow row = updateSet.Tables[SpecificAttributeDataTableName].Rows[0];

					// alle!!! properties der Subkomponente durchlaufen
					foreach (IxleRenPropertyDescriptor childDescriptor in mapper.PropertyCollection)
					{
						// ist es eine Referenz? -> löschen
						if (childDescriptor.IsRepositoryReference)
						{
							RepositoryReferenceType childRefType =
								(RepositoryReferenceType)childDescriptor.DefaultValue;
							RemoveItemReference(updateSet, childRefType);
						}
						else
						{
							int childIndex = cpi.GetDatabaseMapping(childDescriptor.Alias);

							if (childIndex != -1)
							{
								WriteValueToDataColumn(
									row,
									childDescriptor.PropertyType,
									childIndex,
									childDescriptor.DefaultValue);
							}
						}
					}
				}
				else
				{
					dataTableToUpdate = updateSet.Tables[GetDataTableNameForSourceIndex(attributeDescriptor.DataTableIndex)];
					dataColumnIndex = attributeDescriptor.DataColumnIndex;
					attributePropertyType = attributeDescriptor.PropertyType;

					// ITEM_STATE_DATA kann ohne PproductProximityKey existieren,
					// bei Upates können die aber nicht erzeugt werden,
					// sondern müssen im DataSet händisch erzeugt werden
					if (attributeDescriptor.IsRelationProperty)
					{
						// A relation attribute row may be missing. It is created with the default
						// values and accepted, so the write below modifies it and the DataSet
						// records a change and not an insert.
						if (dataTableToUpdate.Rows.Count == 0)
						{
							DataRow newRow = dataTableToUpdate.NewRow();
							dataTableToUpdate.Rows.Add(newRow);

							newRow.BeginEdit();

							// alle!!! properties der Subkomponente durchlaufen
							foreach (IxleRenPropertyDescriptor childDescriptor in PropertyCollection)
							{
								if (childDescriptor.IsRelationProperty)
								{
									WriteValueToDataColumn(
										newRow,
										childDescriptor.PropertyType,
										childDescriptor.DataColumnIndex,
										childDescriptor.DefaultValue);
								}
							}

							// ist nie invalid, wird indirekt validiert
							newRow.AcceptChanges();
						}
					}
				}
			}

			// ausführen der Aktion ohne selbst exceptions zu erzeugen
			try
			{
				if (setRefIndicator)
				{
					RepositoryReference referenceToSet = (RepositoryReference)newValue;
					if (referenceToSet == null)
					{
						RemoveItemReference(updateSet, setRefType);
					}
					else
					{
						// use full OIDs -> dbids cannot be used since the referenced object might not have been persisted
						SetItemReference(updateSet, referenceToSet.ReferenceTypeDbId, ReferenceChangeType.AddOrModified, referenceToSet.ItemOId, referenceToSet.SystemOId, true);
					}
				}
				else if (dataColumnIndex != -1)
				{
					WriteValueToDataColumn(dataTableToUpdate.Rows[0], attributePropertyType, dataColumnIndex, newValue);
				}
			}
			catch (Exception exc)
			{
				// detailierte Fehlermeldung
				throw new ArgumentException(
					$"Fehler bei der Aktualisierung des Attributes '{attributeAlias}' des Mappers '{GetType().Name}'", exc);
			}
		}

		/// <summary>
		/// Schreibt einen gegebenen Wert value in die gegebene DataColumn dataColumnIndex einer DataRow
		/// row. Dabei wird der Wert ggf.durch den Datentyp der Spalte dataColumnIndex angepasst
		/// (Boole'sche Werte!).
		/// </summary>
		/// <param name="row"></param>
		/// <param name="propertyType"></param>
		/// <param name="dataColumnIndex"></param>
		/// <param name="value"></param>
		private void WriteValueToDataColumn(DataRow row, Type propertyType, int dataColumnIndex, object value)
		{
			// die boole'schen werden auf char-Umgesetzt
			if (propertyType == typeof(bool))
			{
				// Convert.ToBoolean maps null to false, so a null bool is stored as 'n'.
				row[dataColumnIndex] = ConvertBoolToChar(Convert.ToBoolean(value));
			}
			else
			{
				row[dataColumnIndex] = value;
			}
		}

		/// <summary>
		/// Setzt eine Objekt-Refrenz in den Item.
		/// </summary>
		/// <param name="updateSet">DataSet mit den Änderungen</param>
		/// <param name="refType">Reftyp</param>
		/// <param name="changeType">Die zu setzende Operation</param>
		/// <param name="refItemOId">OID des Items auf den referenziert werden soll.</param>
		/// <param name="systemOIdOfReferencedItem">Die SystemOID des zu referenzierenden items</param>
		/// <param name="OnlyOneReferenceForTypeAllowed">true, wenn je Referenztyp nur eine Referenz gesucht und gesetzt wird</param>
		public virtual void SetItemReference(DataSet updateSet,
											 RepositoryReferenceType refType,
											 ReferenceChangeType changeType,
											 string refItemOId, string systemOIdOfReferencedItem,
											 bool OnlyOneReferenceForTypeAllowed)
		{
			if (updateSet == null)
				throw new ArgumentNullException("updateSet");

			if (refType == 0)
				throw new ArgumentException(SR.RepositoryReferenceTypeNoneNotAllowed);

			if (changeType == ReferenceChangeType.None)
				throw new ArgumentException(SR.ReferenceChangeTypeNoneNotAllowed);

			if (string.IsNullOrEmpty(refItemOId))
				throw new ArgumentException(SR.ArgumentRefItemOIdNotSet);

			if (string.IsNullOrEmpty(systemOIdOfReferencedItem))
				throw new ArgumentException(SR.ArgumentSystemOIdOfReferencedItemNotSet);

			// die params werden immer kleingeschrieben
			refItemOId = refItemOId.ToLower();
			systemOIdOfReferencedItem = systemOIdOfReferencedItem.ToLower();

			DataTable referenceTable = updateSet.Tables[ReferenceDataTableName];

			if (referenceTable == null)
			{
				if (string.IsNullOrEmpty(ReferenceDataTableName))
				{
					throw new InvalidOperationException(SR.NoReferenceForThisType);
				}
				else
				{
					throw new InvalidOperationException(SR.DataTableCouldNotBeDetected);
				}
			}

			StringBuilder abfrage = null;
			// With one reference per type, the filter matches on the type only, so any existing
			// reference of that type is replaced. Otherwise it also matches the target OID and
			// system OID, so each distinct target gets its own row.
			if (OnlyOneReferenceForTypeAllowed)
			{
				abfrage = new StringBuilder("ITR_REFERENCE_TYPE_DBID = ");
				abfrage.Append((short)refType);
			}
			else
			{
				abfrage = new StringBuilder("(ITR_REFERENCE_TYPE_DBID = ");
				abfrage.Append((short)refType);

				abfrage.Append(") AND (ITR_USED_ITEM_OID = '");
				abfrage.Append(refItemOId);
				abfrage.Append("') AND (ITR_SYSTEM_OID_OF_USED_ITEM = '");
				abfrage.Append(systemOIdOfReferencedItem);
				abfrage.Append("')");
			}

			// The Select filter includes Deleted rows, so a reference that was removed locally and
			// is now set again is restored instead of being added as a second row. ModifiedCurrent
			// returns the current values of changed rows.
			DataRow[] rows = referenceTable.Select(
					abfrage.ToString(),
					string.Empty,
					// sucht auch die gelöschten Datensätze, da die wieder hergestellt werden
					DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);

			bool isMultiReferenceAllowed = false;

			// multiple Referenzen sind nur für ausgewählte Referenztypen erlaubt
			// alle anderen dürfen nur einmal gesetzt werden

			RepositoryReferenceType[] referenceTypes = CanHaveMultipleRefsToSameItemForRefTypes;

			if (referenceTypes != null)
			{
				if (Array.IndexOf(referenceTypes, refType) > -1)
				{
					isMultiReferenceAllowed = true;
				}
			}

			if (!isMultiReferenceAllowed)
			{
				// For types not listed in CanHaveMultipleRefsToSameItemForRefTypes, more than one
				// matching row is treated as an inconsistent DataSet. The message includes the
				// filter and the whole reference table as a dump.
				if (rows.Length > 1)
				{
					string content = DataSetUtils.WriteContentOfDataTableIntoString(referenceTable);

					StringBuilder msg = new StringBuilder();
					msg.AppendLine(SR.ReferencesAlreadyExist(rows.Length.ToString(), refType.ToString()));
					// Debugging
					msg.AppendLine("Filter: " + abfrage);
					msg.AppendLine(content);

					throw new InvalidOperationException(msg.ToString());
				}
			}

			switch (changeType)
			{
				case ReferenceChangeType.AddOrModified:
				{
					// No matching row, including none that was deleted: a new reference row is
					// created. It is keyed to the owning item's ITM_DBID and the type-specific
					// attribute primary key, so both tables must already have a row 0.
					if (rows.Length == 0)
					{
						//neuen Datensatz erzeugen
						long usrItmDbid = (long)updateSet.Tables[CommonAttributeDataTableName].Rows[0]["ITM_DBID"];
						long usriAttrDbid = (long)updateSet.Tables[SpecificAttributeDataTableName].Rows[0][SpecificAttributeDataTablePK];

						DataRow newRow = referenceTable.NewRow();
						newRow["ITR_USED_ITEM_OID"] = refItemOId;
						newRow["ITR_SYSTEM_OID_OF_USED_ITEM"] = systemOIdOfReferencedItem;
						newRow["ITR_REFERENCE_TYPE_DBID"] = (short)refType;
						newRow["ITR_USER_ITEM_DBID"] = usrItmDbid;
						newRow["ITR_USER_ITEM_ATTR_DBID"] = usriAttrDbid;
						referenceTable.Rows.Add(newRow);
					}
					else if (OnlyOneReferenceForTypeAllowed || !isMultiReferenceAllowed)
					{
						// falls der Datensatz Lokal gelöscht worden ist, vorher rückgängig machen
						if (rows[0].RowState == DataRowState.Deleted)
						{
							// RejectChanges on a deleted row undoes every local change to it,
							// including edits made before the Delete, so the values are written
							// again right after this.
							rows[0].RejectChanges();
						}

						// dann nur aktualisieren -> reset
						rows[0]["ITR_USED_ITEM_OID"] = refItemOId;
						rows[0]["ITR_SYSTEM_OID_OF_USED_ITEM"] = systemOIdOfReferencedItem;
					}
					else
					{
						DataRow foundDeletedReference = null;

						// durchlauf aller Referenzen, die gefunden wurden,
						// und pr+ft, ob eine gelöscht worden sit

						foreach (DataRow reference in rows)
						{
							if (reference.RowState == DataRowState.Deleted)
							{
								// The first locally deleted match is revived and reused, so a
								// remove followed by an add of the same target ends as one row and
								// not as a delete plus an insert.
								reference.RejectChanges();
								foundDeletedReference = reference;
								break;
							}
						}

						// wenn keine Referenz gelöscht worden ist neue Referenz anlegen
						if (foundDeletedReference == null)
						{
							//neuen Datensatz erzeugen
							long usrItmDbid = (long)updateSet.Tables[CommonAttributeDataTableName].Rows[0]["ITM_DBID"];
							long usrItaDbid = (long)updateSet.Tables[SpecificAttributeDataTableName].Rows[0][SpecificAttributeDataTablePK];

							DataRow newRow = referenceTable.NewRow();
							newRow["ITR_USED_ITEM_OID"] = refItemOId;
							newRow["ITR_SYSTEM_OID_OF_USED_ITEM"] = systemOIdOfReferencedItem;
							newRow["ITR_REFERENCE_TYPE_DBID"] = (short)refType;
							newRow["ITR_USER_ITEM_DBID"] = usrItmDbid;
							newRow["ITR_USER_ITEM_ATTR_DBID"] = usrItaDbid;
							referenceTable.Rows.Add(newRow);
						}
						// sonst einfach Ids und OIDs reseten
						else
						{
							foundDeletedReference["ITR_USED_ITEM_OID"] = refItemOId;
							foundDeletedReference["ITR_SYSTEM_OID_OF_USED_ITEM"] = systemOIdOfReferencedItem;
						}
					}
					break;
				}

				case ReferenceChangeType.Remove:
				{
					// die erste nicht gelöschte Referenz löschen
					// Marker für gelöscht: datarow.delete()
					foreach (DataRow reference in rows)
					{
						// Only the first row that is not yet deleted is removed. With several
						// matches (multi-reference types) the others stay, so each Remove takes
						// out exactly one reference.
						if (reference.RowState != DataRowState.Deleted)
						{
							reference.Delete();
							break;
						}
					}
					break;
				}
				default:
					throw new InvalidOperationException(SR.ThisShouldNotHappen);
			}
		}

		/// <summary>
		/// Sucht nach dem Referenztyp und und und löscht die Referenz aus dem DataSet.
		/// </summary>
		/// <param name="updateSet">DataSet</param>
		/// <param name="refType">Angebener Reftyp</param>
		protected virtual void RemoveItemReference(DataSet updateSet, RepositoryReferenceType refType)
		{
			DataTable referenceTable = updateSet.Tables[ReferenceDataTableName];

			string findString = String.Format(
					"(ITR_REFERENCE_TYPE_DBID = {0})", (short)refType);

			DataRow[] foundReferences = referenceTable.Select(findString);

			// mehr als einen Verweis vom gleichen Typ dürfen nicht vorkommen.
			if (foundReferences.Length > 1)
			{
				throw new InvalidOperationException(SR.ReferenceSameType(refType.ToString()));
			}

			// wenn die gesuchte referenz in den Rows vorhanden ist, markiert man sei zu löschen
			else if (foundReferences.Length == 1)
			{
				foundReferences[0].Delete();
			}

		}

		/// <summary>
		/// Populates the items reference for all.
		/// given RepositoryReferenceTypes other than the dedicated one.
		/// </summary>
		/// <param name="item">the item</param>
		/// <param name="referenceRows">the reference rows</param>
		protected void PopulateReferencePool(RepositoryItem item, DataRow[] referenceRows)
		{
			List<RepositoryReferenceType> assignedReferneceTypes = new List<RepositoryReferenceType>();

			// collect all attributes, you want to use in the component
			foreach (IxleRenPropertyDescriptor descriptor in PropertyCollection)
			{
				if (descriptor.PropertyType == typeof(RepositoryReferenceType))
				{
					assignedReferneceTypes.Add((RepositoryReferenceType)descriptor.DefaultValue);
				}
			}

			// for all rows in the datatable
			for (int i = 0; i < referenceRows.Length; i++)
			{
				DataRow referenceRow = referenceRows[i];

				// check if you have an already findable reference-type assigned
				// if not you have to add the reference in the Itempool
				RepositoryReferenceType anotherReferenceType = (RepositoryReferenceType)referenceRow["ITR_REFERENCE_TYPE_DBID"];
				if (!assignedReferneceTypes.Contains(anotherReferenceType))
				{
					RepositoryReference anotherReference = RepositoryReference.CreateReferenceFromDataRow(referenceRow);
					item.AddReference(anotherReference);
				}
			}

		}

		/// <summary>
		/// Populates the items primary reference,
		/// but only if the given referencetype isn't found and the item is used in creation mode.
		/// </summary>
		/// <param name="item">the item</param>
		/// <param name="referenceRows">the reference rows</param>
		/// <param name="allowedType">the reference type of the primary reference</param>
		/// <param name="checkRefType">throws if a reference of another type is found</param>
		protected void PopulateReferencePool(RepositoryItem item,
												DataRow[] referenceRows,
												RepositoryReferenceType allowedType,
												bool checkRefType)
		{
			foreach (DataRow referenceRow in referenceRows)
			{
				RepositoryReferenceType anotherReferenceType = (RepositoryReferenceType)referenceRow["ITR_REFERENCE_TYPE_DBID"];
				if (anotherReferenceType == allowedType)
				{
					item.AddReference(RepositoryReference.CreateReferenceFromDataRow(referenceRow));
				}
				else if (checkRefType)
				{
					throw new InvalidOperationException(SR.InvalidReferenceType(ObjectType.ToString(), anotherReferenceType.ToString()));
				}
			}
		}
		#endregion virtual methods

		#region virtual properties

		/// <summary>
		/// Liefert den Namen der Tabelle die allgemeine Item-Attribute enthält wie DbId, OId, VersionNr, ...
		/// Kann von der abstrakten Basisklasse geerbt werden.
		/// </summary>
		public virtual string CommonAttributeDataTableName => "MrItem";

		/// <summary>
		/// Inhalte übliche primary key
		/// </summary>
		public virtual string CommonAttributeDataTablePK => "ITM_DBID";

		/// <summary>
		/// Liefert den Namen der Tabelle die typspezifisch Attribute enthält.
		/// Damit die Historienversionierung fehlerfrei funktioniert, muss hier die
		/// Hauptdatenbanktabelle stehen, die allein versioniert wird
		/// und bei der das Feld 'Revision' auf den Wert -1 steht, wenn das
		/// Element noch aktuell ist, Werte > 0, wenn das Element nicht aktuell ist.
		/// </summary>
		public virtual string SpecificAttributeDataTableName
		{
			get
			{
				throw new NotImplementedException("SpecificAttributeDataTableName");
			}
		}

		/// <summary>
		/// Liefert den Namen des primären Schlüssel der SpecificAttributeDataTable.
		/// </summary>
		public virtual string SpecificAttributeDataTablePK
		{
			get
			{
				throw new NotImplementedException("SpecificAttributeDataTablePK");
			}
		}
		/// <summary>
		/// Inhalte übliche foreign key
		/// </summary>
		public virtual string SpecificAttributeDataTableFK
		{
			get
			{
				// The foreign key name is derived from the primary key prefix: a primary key
				// "XYZ_DBID" gives "XYZ_ITEM_DBID". A primary key without an underscore makes
				// Substring throw.
				int underscoreIndex = SpecificAttributeDataTablePK.IndexOf('_');
				return string.Format("{0}_ITEM_DBID", SpecificAttributeDataTablePK.Substring(0, underscoreIndex));
			}
		}

		/// <summary>
		/// Liefert den Namen der Datenbanksicht, in der die Entität des Typspezifischen Datensatzes typischerweise verbunden sind.
		/// Liefert null, wenn nicht sinnvoll anwendbar
		/// </summary>
		public virtual string SpecificAttributeTableDatabaseName
		{
			get
			{
				throw new NotImplementedException("SpecificAttributeTableDatabaseName");
			}
		}

		/// <summary>
		/// Liefert den Namen der Datenbanksicht, in der die Entität des Typspezifischen History-Datensatzes typischerweise verbunden sind.
		/// Liefert null, wenn nicht sinnvoll anwendbar
		/// </summary>
		public virtual string SpecificAttributeHistoryTableDatabaseName => SpecificAttributeTableDatabaseName + fCONST_HistoryPostfix;

		/// <summary>
		/// Liefert den Namen des Felds 'Revision' in der Tabelle mit den typspezifischen Attributen. Das Feld
		/// ist immer im History-DB-View vorhanden in allen Tabellen bzw. Views, mit denen der Typ historisieriert wird.
		/// </summary>
		public virtual string RevisionColumnName
		{
			get
			{
				// The same prefix rule applies: a primary key "XYZ_DBID" gives the column
				// "XYZ_REVISION".
				int underscoreIndex = SpecificAttributeDataTablePK.IndexOf('_');
				return string.Format("{0}_REVISION", SpecificAttributeDataTablePK.Substring(0, underscoreIndex));
			}
		}

		/// <summary>
		/// Liefert den Namen der Tabelle die die Referenzen enthält
		/// </summary>
		public virtual string ReferenceDataTableName => "MrReference";

		/// <summary>
		/// Liefert den Namen der Tabelle die typspezifisch relationsspezifischen Attribute enthält.
		/// Kann von der abstrakten Basisklasse geerbt werden und liefert in diesem Fall null.
		/// Damit die Historienversionierung fehlerfrei funktioniert, muss hier die
		/// Hauptdatenbanktabelle stehen, die allein versioniert wird und bei der das Feld 'Revision' auf den Wert -1 
		/// steht, wenn das Element noch aktuell ist, Werte > 0, wenn das Element nicht aktuell ist.
		/// </summary>
		public virtual string RelationAttributeDataTableName => null;

		/// <summary>
		/// Liefert den Namen der Datenbanksicht, in der die Entität des typspezifisch relationsspezifischen Attribust DatensatzesImmer typischerweise verbunden sind.
		/// Liefert null, wenn nicht sinnvoll anwendbar
		/// </summary>
		public virtual string RelationAttributeTableDatabaseName => null;
		/// <summary>
		/// Liefert den Namen der Datenbanksicht, in der die Entität des typspezifisch relationsspezifischen Attribust History-Datensatzes typischerweise verbunden sind.
		/// Liefert null, wenn nicht sinnvoll anwendbar
		/// </summary>
		public virtual string RelationAttributeHistoryTableDatabaseName => !string.IsNullOrEmpty(RelationAttributeTableDatabaseName) ? RelationAttributeTableDatabaseName + fCONST_HistoryPostfix : null;

		/// <summary>
		/// Liefert den Namen des Felds 'Revision' in der Tabelle mit den relationsspezifischen Attributen. Das Feld
		/// ist immer im History-DB-View vorhanden in allen Tabellen bzw. Views, mit denen der Typ historisieriert wird.
		/// </summary>
		public virtual string RelationRevisionColumnName
		{
			get
			{
				int underscoreIndex = RelationAttributeDataTablePK.IndexOf('_');
				return string.Format("{0}_REVISION", RelationAttributeDataTablePK.Substring(0, underscoreIndex));
			}
		}

		/// <summary>
		/// Liefert den Namen des primären Schlüssel der RelationAttributeDataTable.
		/// </summary>
		public virtual string RelationAttributeDataTablePK => null;

		/// <summary>
		/// Liefert den Namen des PK der RelationAttributeDataTable.
		/// </summary>
		public virtual string RelationAttributeDataTableFK
		{
			get
			{
				if (!string.IsNullOrEmpty(RelationAttributeDataTablePK))
				{
					int underscoreIndex = RelationAttributeDataTablePK.IndexOf('_');
					return string.Format("{0}_ITEM_DBID", RelationAttributeDataTablePK.Substring(0, underscoreIndex));
				}
				return null;
			}
		}

		/// <summary>
		/// Stellt eine typisierte Datastruktur für diesen MapperTypen zur Verfügung.
		/// </summary>
		/// <returns>Ein - leeres - typisiertes DataSet-Objekt passend für diesen MapperTypen.</returns>
		public virtual DataSet CreateTypedDataSet()
		{
			throw new NotImplementedException("AbstractORMapper.CreateTypedDataSet");
		}

		/// <summary>
		/// Eigenschaft indikiert, dass der Service KindObjekte haben kann.
		/// </summary>
		public virtual bool CanHavePersistedChildren => true;
		/// <summary>
		/// EIgenschaft indiziert, dass der Service benutzerdefinierte <see cref="RepositoryItem">RepositoryItems</see> haben kann.
		/// </summary>
		public virtual bool CanHaveCustomAttributes
		{
			get
			{
				if (!CanHavePersistedChildren)
					return false;

				// Custom attributes are only reported when the hierarchy load fills a table named
				// "CustomAttrLink" (compared ignoring case).
				string[] tableNames = TableNamesForCompleteHierarchyLoading;
				bool containsCustomAttributeTable = false;
				for (int tableCount = 0; tableCount < tableNames.Length; tableCount++)
				{
					if (tableNames[tableCount].Equals("CustomAttrLink", StringComparison.CurrentCultureIgnoreCase))
					{
						containsCustomAttributeTable = true;
						break;
					}
				}

				return containsCustomAttributeTable;
			}
		}

		/// <summary>
		/// Indiziert, ob die Items dieses Ormappers über mehrere Repositoryreferenztypen verfügen dürfen.
		/// </summary>
		/// <example>
		/// <list type="Service Contacts, Service Center, ..."/>
		/// </example>
		public virtual RepositoryReferenceType[] CanHaveMultipleRefsToSameItemForRefTypes => null;

		/// <summary>
		/// Liefert den Namen der Stored Procedure, mit der die komplette Hierarchie geladen wird.
		/// </summary>
		public virtual string StoredProcedureForCompleteHierarchyLoading
		{
			get
			{
				throw new NotImplementedException("StoredProcForHierarchyLoading.Get");
			}
		}

		/// <summary>
		/// Liefert den Namen der Stored Procedure, mit der ein einzelnes Item geladen wird.
		/// </summary>
		public virtual string StoredProcedureForSingleItemLoading
		{
			get
			{
				throw new NotImplementedException("StoredProcForHierarchyLoading.Get");
			}
		}

		/// <summary>
		/// Liefert den Namen der Stored Procedure, mit der eine Version eines einzelnen Items geladen wird.
		/// </summary>
		public virtual string StoredProcedureForSingleItemVersionLoading => StoredProcedureForSingleItemLoading + fCONST_HistoryPostfix;

		/// <summary>
		/// Liefert die Namen der Tabellen, die beim Laden der kompletten Hierarchie gefüllt werden.
		/// </summary>
		public virtual string[] TableNamesForCompleteHierarchyLoading
		{
			get
			{
				throw new NotImplementedException("TableNamesForCompleteHierarchyLoading.Get");
			}
		}

		/// <summary>
		/// Gibt an, ob eine Get-Stored-Procedure erzeugt werden soll.
		/// </summary>
		public virtual bool CreateGetStoredProcedure => true;

		/// <summary>
		/// Gibt an, ob beim Laden des DataSets alle Referenzen als gelöscht markiert werden.
		/// </summary>
		public virtual bool MarkAllReferencesAsDeletedIfLoadingDataSet => false;

		/// <summary>
		/// Handelt es sich bei diesen Item um eine, der historiesierungsfähigen Items?
		/// </summary>
		public virtual bool IsVersionedType => true;
	#endregion virtual properties

		#region private methods

		/// <summary>
		/// Liest einen als 'komplex' gekennzeichneten Attributwert aus.
		/// </summary>
		/// <param name="attributeRow">Zeile aus der Attributdatentabelle</param>
		/// <param name="referenceRows">Datenzeilen aus der Referenztabelle</param>
		/// <param name="complexAttributeDescriptor">Gemappte Eigenschaft für den gesuchten Wert</param>
		/// <returns></returns>
		private IxleRenComponent ReadComplexAttribute(
			DataRow attributeRow,
			DataRow[] referenceRows,
			IxleRenPropertyDescriptor complexAttributeDescriptor)
		{
			IxleRenComponent returnValue = null;

			ComplexPropertyInfo cpi = complexAttributeDescriptor.ComplexPropertyMapping;

			AbstractComponentMapper mapper =
				ContextService.GetComponentMapper((IxleRenComponentType)complexAttributeDescriptor.DefaultValue);

			RepositoryItem subcomponentData = new RepositoryItem();

			// wird für Referenzen benutzt, deren Wert eine Klasse ist
			object value = null;
			bool matches = true;

			foreach (IxleRenPropertyDescriptor childDescriptor in mapper.PropertyCollection)
			{
				value = null;

				if (childDescriptor.IsRepositoryReference)
				{
					RepositoryReferenceType childRefType = (RepositoryReferenceType)childDescriptor.DefaultValue;
					value = ReadRepositoryReference(referenceRows, childRefType, childDescriptor.Alias);
				}
				else
				{
					int childDataColumnIndex = cpi.GetDatabaseMapping(childDescriptor.Alias);

					if (childDataColumnIndex != -1)
					{
						// nur die Attributzeile wird benötigt
						value = ReadAttribute(
							null,
							attributeRow,
							null,
							RepositoryTable.SpecificItem,
							childDataColumnIndex,
							childDescriptor.PropertyType);
					}
				}

				subcomponentData.SetAttribute(childDescriptor.Alias, value);

				object defValue = childDescriptor.ClonedDefaultValue;

				// jede zu überprüfende Instanz, kann auch gesetzt sein
				if (value == null)
				{
					if (defValue != null)
					{
						matches = false;
					}
				}
				else
				{
					// jede zu überprüfende Instanz, kann auch null sein
					if (defValue == null)
					{
						matches = false;
					}
					else
					{
						// The component is only created when at least one child value differs from
						// its default. If all values equal their defaults, the complex attribute
						// is null. Non-null defaults must implement IComparable.
						if (((IComparable)defValue).CompareTo(value) != 0)
						{
							matches = false;
						}
					}
				}
			}

			if (!matches)
			{
				returnValue = new IxleRenComponent((IxleRenComponentType)complexAttributeDescriptor.DefaultValue);
				returnValue.Attributes = subcomponentData;
			}

			return returnValue;
		}

		/// <summary>
		/// Ermittelt aus dem gegebenen DataSet die Daten zu der als 'komplex' gekennzeichneten Mapperproperty.
		/// </summary>
		/// <param name="sourceSet">Das DataSet-Objekt</param>
		/// <param name="complexAttributeDescriptor">Der Descriptor für die gesuchten Mapperproperty</param>
		/// <returns></returns>
		private IxleRenComponent ReadComplexAttribute(
			DataSet sourceSet,
			IxleRenPropertyDescriptor complexAttributeDescriptor)
		{
			IxleRenComponent returnValue = null;

			ComplexPropertyInfo cpi = complexAttributeDescriptor.ComplexPropertyMapping;

			AbstractComponentMapper mapper =
				ContextService.GetComponentMapper((IxleRenComponentType)complexAttributeDescriptor.DefaultValue);

			/* die Aufgabe ist: allen Properties der Sub-Komponente zu erfassen
			   die zugehörigen Werte sind bisher entweder in einer
			   - Datenbark-Tabelle (SpecificAttributeDataTableName) oder
			   - Referenzen (ReferenceDataTableName)

			   die erfassten PropertyWert-Paare sind im das Repositoryitem subcomponentData abzulegen
			   ein örtlicher Aufruf übernimmt den "komplexe" Attribut in das Stammobjekt

			*/

			// die Referenzsituation
			RepositoryTable dataTableIdx = RepositoryTable.SpecificItem;

			RepositoryItem subcomponentData = new RepositoryItem();

			// wird für Referenzen benutzt, deren Wert eine Klasse ist
			object value = null;
			bool result = true;
			bool matches = true;

			foreach (IxleRenPropertyDescriptor childDescriptor in mapper.PropertyCollection)
			{
				result = true;
				value = null;

				if (childDescriptor.IsRepositoryReference)
				{
					RepositoryReferenceType childRefType = (RepositoryReferenceType)childDescriptor.DefaultValue;
					value = ReadRepositoryReferenceFromDataSet(sourceSet, childRefType, childDescriptor.Alias);
				}
				else
				{
					int childDataColumnIndex = cpi.GetDatabaseMapping(childDescriptor.Alias);

					if (childDataColumnIndex != -1)
					{
						value = ReadAttributeFromDataSet(
							sourceSet,
							dataTableIdx,
							childDataColumnIndex,
							childDescriptor.PropertyType,
							out result);
					}
				}
				if (result)
				{
					subcomponentData.SetAttribute(childDescriptor.Alias, value);

					object defValue = childDescriptor.ClonedDefaultValue;

					// jede zu überprüfende Instanz, kann auch gesetzt sein
					if (value == null)
					{
						if (defValue != null)
						{
							matches = false;
						}
					}
					else
					{
						// jede zu überprüfende Instanz, kann auch null sein
						if (defValue == null)
						{
							matches = false;
						}
						else
						{
							if (((IComparable)defValue).CompareTo(value) != 0)
							{
								matches = false;
							}
						}
					}
				}
				// es ist ein Fehler aufgtreten, wenn "result" false ist
				else
				{
					// A missing attribute row counts as an error here, unlike
					// ReadAttributeFromDataSet, which only reports it through the found flag.
					throw new InvalidOperationException(SR.AttributeNotFoundParam(childDescriptor.Alias));
				}
			}
			if (!matches)
			{
				returnValue = new IxleRenComponent(
					(IxleRenComponentType)complexAttributeDescriptor.DefaultValue);
				returnValue.Attributes = subcomponentData;
			}

			return returnValue;
		}
		#endregion private methods
		/// <summary>
		/// Erzeugt ein leeres DataSet mit einem neuen, nicht persistierten Element. Dabei werden
		/// die Default-Werte aller Attribute in diesem RepositoryItem übernommen. Damit dieses
		/// Datenset auch änderbar ist, muss per AcceptChanges das RowState-Attribut so
		/// gesetzt werden, dass die Datensätze auch in den Status RowState.Modified
		/// gebracht werden können.
		/// </summary>
		/// <param name="itemName">Der Name des neuen Objekts</param>
		public DataSet CreateDataSetWithDefaultValues(string itemName)
		{
			DataSet result = this.CreateTypedDataSet();

			DataTable commonAttDataTable = result.Tables[this.CommonAttributeDataTableName];
			DataRow commonAttDataRow = commonAttDataTable.NewRow();
			// DbId 0 and primary key 0 mark records that are not yet stored.
			commonAttDataRow["ITM_DBID"] = 0;
			commonAttDataRow["ITM_LABEL"] = itemName;
			commonAttDataRow["ITM_ITEM_TYPE_DBID"] = (short)ObjectType;
			if (IsVersionedType)
				commonAttDataRow["ITM_VERSION_NR"] = 1;

			commonAttDataTable.Rows.Add(commonAttDataRow);

			DataTable specAttDataTable = result.Tables[this.SpecificAttributeDataTableName];
			DataRow specAttDataRow = specAttDataTable.NewRow();
			specAttDataRow[SpecificAttributeDataTablePK] = 0;

			foreach (IxleRenPropertyDescriptor descriptor in this.PropertyCollection)
			{
				if (!descriptor.IsRepositoryReference)
				{
					if (descriptor.IsComplexProperty)
					{
						ComplexPropertyInfo cpi = descriptor.ComplexPropertyMapping;
						AbstractComponentMapper mapper =
							ContextService.GetComponentMapper((IxleRenComponentType)descriptor.DefaultValue);

						foreach (
							IxleRenPropertyDescriptor childDescriptor in mapper.PropertyCollection
							)
						{
							// Referenzen können hier nicht existieren
							if (!childDescriptor.IsRepositoryReference)
							{
								int childColumnIndex = cpi.GetDatabaseMapping(childDescriptor.Alias);

								// evtl. ist der Wert -1, dann ist dieser nur im RepositoryItem gespeichert
								// und muss nicht in die Datenbank eingetragen werden, d.h. nur wenn
								// dies ungleich -1 ist, wird eine Zuweisung vorgenommen
								if (childColumnIndex != -1)
								{
									WriteValueToDataColumn(specAttDataRow, childDescriptor.PropertyType, childColumnIndex, childDescriptor.DefaultValue);
								}
							}
						}
					}
					else if (descriptor.HasValidORMappingInfo)
					{
						if (descriptor.DataTableIndex == RepositoryTable.SpecificItem)
							WriteValueToDataColumn(specAttDataRow, descriptor.PropertyType, descriptor.DataColumnIndex, descriptor.DefaultValue);
					}
				}
			}
			specAttDataTable.Rows.Add(specAttDataRow);

			if (RelationAttributeDataTableName != null)
			{
				DataTable relAttDataTable = result.Tables[this.RelationAttributeDataTableName];
				DataRow relAttDataRow = relAttDataTable.NewRow();
				relAttDataRow[RelationAttributeDataTablePK] = 0;

				foreach (IxleRenPropertyDescriptor descriptor in this.PropertyCollection)
				{
					if (!descriptor.IsRepositoryReference)
					{
						if (descriptor.IsComplexProperty)
						{
							throw new NotSupportedException(SR.ComplexAttributesNotSupported);
						}
						else if (descriptor.HasValidORMappingInfo)
						{
							if (descriptor.DataTableIndex == RepositoryTable.RelationAttribute)
								WriteValueToDataColumn(relAttDataRow, descriptor.PropertyType, descriptor.DataColumnIndex, descriptor.DefaultValue);
						}
					}
				}
				relAttDataTable.Rows.Add(relAttDataRow);
			}

			// Änderungen abgeschlossen
			result.AcceptChanges();

			// das Ergebnis liefern
			return result;
		}
	}
}
