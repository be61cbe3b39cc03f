/*
 * Tests the mapper factory, which finds object-relational mappers by object type, mapper class,
 * name or data set. It also tests the mappers that move items between DataSet rows and
 * RepositoryItem objects. RegisteredMappers probes every enum value and feeds the two broad tests.
 * The script and folder tests build a data set with default values, edit rows or attributes, and
 * read an item back with CreateItem to check both directions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using Xunit;

namespace IxleRen.Common.Foundation.Tests
{
	public class MapperFactoryTests
	{
		/// <summary>
		/// Asks the factory for each enum value and skips those for which it throws
		/// KeyNotFoundException. The list thus holds one pair per type that has a mapper.
		/// </summary>
		private static List<KeyValuePair<IxleRenObjectType, AbstractORMapper>> RegisteredMappers()
		{
			var found = new List<KeyValuePair<IxleRenObjectType, AbstractORMapper>>();
			// Distinct drops repeated values that enum members may share, so each numeric value is
			// looked up once.
			foreach (IxleRenObjectType type in Enum.GetValues(typeof(IxleRenObjectType)).Cast<IxleRenObjectType>().Distinct())
			{
				try
				{
					found.Add(new KeyValuePair<IxleRenObjectType, AbstractORMapper>(type, MapperFactory.GetORMapper(type)));
				}
				catch (KeyNotFoundException)
				{
				}
			}
			return found;
		}

		[Fact]
		public void EveryMapperIsFoundByItsTypeItsClassAndItsName()
		{
			var mappers = RegisteredMappers();

			// The count pins the number of registered mapper types, so adding or removing a mapper
			// changes it.
			Assert.Equal(68, mappers.Count);
			foreach (var pair in mappers)
			{
				Assert.Equal(pair.Key, pair.Value.ObjectType);
				// Lookup by class must return the very same instance that lookup by type gave.
				Assert.Same(pair.Value, MapperFactory.GetORMapper(pair.Value.GetType()));
			}
			// Names that several mappers share ("abstract", "process") find one of them.
			foreach (var group in mappers.GroupBy(p => p.Value.SimpleName).Where(g => g.Count() == 1))
			{
				Assert.Same(group.Single().Value, MapperFactory.GetORMapper(group.Key));
			}
			Assert.Equal(IxleRenObjectType.StandardProcess, MapperFactory.GetORMapper(IxleRenObjectType.StandardProcess).ObjectType);
			// An unknown name yields null rather than an exception, unlike a class that is not a
			// mapper, which throws ArgumentOutOfRangeException.
			Assert.Null(MapperFactory.GetORMapper("nosuchtype"));
			Assert.Throws<ArgumentOutOfRangeException>(() => MapperFactory.GetORMapper(typeof(string)));
		}

		[Fact]
		public void EveryTypedDataSetHoldsTheTablesAndDefaultsOfItsMapper()
		{
			// Mappers without a property collection are skipped, and so are those whose
			// CreateTypedDataSet throws NotImplementedException.
			foreach (AbstractORMapper mapper in RegisteredMappers().Select(p => p.Value).Where(m => m.PropertyCollection != null))
			{
				DataSet set;
				try
				{
					set = mapper.CreateTypedDataSet();
				}
				catch (NotImplementedException)
				{
					continue;
				}
				// Null table names are filtered out, as a mapper may lack specific, relation or
				// reference tables.
				foreach (string table in new[] { mapper.CommonAttributeDataTableName, mapper.SpecificAttributeDataTableName,
					mapper.RelationAttributeDataTableName, mapper.ReferenceDataTableName }.Where(t => t != null))
				{
					Assert.True(set.Tables.Contains(table), mapper.GetType().Name + ": " + table);
				}

				set = mapper.CreateDataSetWithDefaultValues("New");
				// An id is written into the first MrItem row before CreateItem reads the default
				// set back. This checks that the name passed in survives as ObjectName.
				set.Tables["MrItem"].Rows[0]["ITM_OID"] = "oid";
				RepositoryItem item = mapper.CreateItem(set, null, false, null, null);
				Assert.Equal("New", item.ObjectName);
			}
		}

		[Fact]
		public void ScriptRowsBecomeAnItemAndEditsGoBackIntoTheRows()
		{
			AbstractORMapper mapper = MapperFactory.GetORMapper("script");
			DataSet set = mapper.CreateDataSetWithDefaultValues("Greeting");
			// The factory also finds the mapper from a data set, and for a set built by the script
			// mapper it returns that same instance.
			Assert.Same(mapper, MapperFactory.GetORMapper(set));

			// Attributes are set by alias. "scriptcode" maps to column SCA_SCRIPT_CODE in the
			// specific attribute table, whose row then turns Modified.
			mapper.UpdateItemAttribute(set, "scriptcode", "return 42;");
			mapper.UpdateItemAttribute(set, "context", ScriptAndConditionContext.Process);
			DataRow attributeRow = set.Tables[mapper.SpecificAttributeDataTableName].Rows[0];
			Assert.Equal(DataRowState.Modified, attributeRow.RowState);
			Assert.Equal("return 42;", attributeRow["SCA_SCRIPT_CODE"]);
			Assert.Equal("SCA_SCRIPT_CODE", mapper.GetDataBaseColumNameForAlias("scriptcode"));

			DataRow itemRow = set.Tables["MrItem"].Rows[0];
			itemRow["ITM_OID"] = "oid-1";
			// The deleted column takes the mapper's DB_VARIABLE_RELATION constant, which
			// CreateItem reads as RepositoryDeletedState.VariableRelation.
			itemRow["ITM_IS_DELETED"] = AbstractORMapper.DB_VARIABLE_RELATION;
			RepositoryItem item = mapper.CreateItem(set, null, false, null, null);

			Assert.Equal(IxleRenObjectType.Script, item.ObjectType);
			Assert.Equal("Greeting", item.ObjectName);
			Assert.Equal("oid-1", item.ObjectId);
			// The default data set carries version 1.
			Assert.Equal(1, item.VersionNumber);
			Assert.Equal(RepositoryDeletedState.VariableRelation, item.IsDeleted);
			Assert.Equal("return 42;", item.GetAttribute("scriptcode"));
			Assert.Equal(ScriptAndConditionContext.Process, item.GetAttribute("context"));
			// An attribute that was never set reads back as an empty string, not null.
			Assert.Equal(string.Empty, item.GetAttribute("description"));
			Assert.Equal(ScriptAndConditionContext.Process, mapper.ReadAttributeValue("context", set));
			// An alias the mapper does not know throws ArgumentException.
			Assert.Throws<ArgumentException>(() => mapper.UpdateItemAttribute(set, "nosuchalias", 1));
		}

		[Fact]
		public void FolderReferencesAreWrittenAsRowsAndReadBackOfTheirTypeOnly()
		{
			AbstractORMapper mapper = MapperFactory.GetORMapper(IxleRenObjectType.Folder);
			DataSet set = mapper.CreateDataSetWithDefaultValues("Letters");
			set.Tables["MrItem"].Rows[0]["ITM_OID"] = "folder-1";
			// Boolean columns hold the mapper's DB_TRUE constant, which reads back as true for
			// istoplevel.
			set.Tables["MrFolderAttr"].Rows[0]["FA_IS_TOP_LEVEL"] = AbstractORMapper.DB_TRUE;

			// The reference type passed in is not kept, since the row records FolderItem. The used
			// item id is stored lowercased, so "DOC-1" becomes "doc-1".
			mapper.SetItemReference(set, RepositoryReferenceType.Layout, ReferenceChangeType.AddOrModified, "DOC-1", "SYS-1", false);
			DataRow reference = set.Tables["MrReference"].Rows[0];
			Assert.Equal(DataRowState.Added, reference.RowState);
			Assert.Equal("doc-1", reference["ITR_USED_ITEM_OID"]);
			Assert.Equal((short)RepositoryReferenceType.FolderItem, reference["ITR_REFERENCE_TYPE_DBID"]);
			// The user item id column starts at 0.
			Assert.Equal(0L, reference["ITR_USER_ITEM_DBID"]);

			// The repository joins the used item into the reference row.
			reference["USED_ITM_LABEL"] = "Invoice";
			reference["USED_ITEM_DBID"] = 7L;
			reference["USED_ITM_ITEM_TYPE_DBID"] = (short)IxleRenObjectType.TextDocument;
			RepositoryItem folder = mapper.CreateItem(set, null, false, null, null);

			Assert.Equal(true, folder.GetAttribute("istoplevel"));
			RepositoryReference used = folder.ReadOnlyReferenceList.Single();
			Assert.Equal("doc-1", used.ItemOId);
			Assert.Equal(RepositoryReferenceType.FolderItem, used.ReferenceTypeDbId);

			// A folder holds references of its one type only.
			mapper.SetItemReference(set, RepositoryReferenceType.Script, ReferenceChangeType.AddOrModified, "SCRIPT-1", "SYS-1", false);
			set.Tables["MrReference"].Rows[1]["USED_ITM_LABEL"] = "Start";
			set.Tables["MrReference"].Rows[1]["USED_ITEM_DBID"] = 8L;
			set.Tables["MrReference"].Rows[1]["USED_ITM_ITEM_TYPE_DBID"] = (short)IxleRenObjectType.Script;
			// The second row's used item is a Script, while the first row's is a TextDocument.
			// CreateItem rejects the mix with InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => mapper.CreateItem(set, null, false, null, null));

			mapper.SetItemReference(set, RepositoryReferenceType.Script, ReferenceChangeType.Remove, "SCRIPT-1", "SYS-1", false);
			// Removing the added script reference takes its row out, leaving one row and one
			// reference.
			Assert.Equal(1, set.Tables["MrReference"].Rows.Count);
			Assert.Single(mapper.CreateItem(set, null, false, null, null).ReadOnlyReferenceList);
		}
	}
}
