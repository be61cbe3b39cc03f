/*
 * Turns a view definition from the repository into a DataRequestInfo, then runs that request as
 * one SELECT against a database alias and returns one page of rows. GetDataRequestInfo resolves
 * the columns, tables, rows per page and the named condition with its parameter values.
 * GetDataAsDataSet reads the alias item named by the request, binds the parameters, builds the SQL
 * and copies the page's rows into a new DataSet. The two methods meet only in the request: the
 * Number that GetDataRequestInfo gives a parameter is the index at which GetDataAsDataSet puts its
 * name into the where clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using IxleRen.Odin.DataAccess;

namespace IxleRen.DataProvider.Types
{
    /// <summary>
    /// Runs the views' data provider definitions (repository items of type OdinView whose "xml"
    /// attribute holds the definition: tables, rows per page, SQL columns and SQL conditions with
    /// their parameters) against the Odin database of the request's database alias. A condition's
    /// where clause names its parameters {0}, {1}... in the order of its parameter children.
    /// </summary>
    public class OdinDataProvider : IDataProvider
    {
        private readonly IRepository fRepository;

        public OdinDataProvider(IRepository repository)
        {
            fRepository = repository;
        }

        public DataRequestInfo GetDataRequestInfo(string systemOId, string select, string condition, RequestParameter[] requestParameters)
        {
            // The select is looked up as the label of an OdinView item in the given system; a
            // missing item throws instead of giving null.
            RepositoryItem item = fRepository.ReadItemByLabelAndType(systemOId, select, IxleRenObjectType.OdinView, 0, false);
            if (item == null)
            {
                throw new ArgumentException("No view definition '" + select + "' in system " + systemOId + ".", "select");
            }
            IxleRenDesignTimeHostObject definition = new IxleRenDesignTimeHostObject();
            ObjectTreeXmlReader.ReadFromString(item.GetAttribute<string>("xml"), definition);
            RepositoryItem root = ((IxleRenDesignTimeObject)definition.RootObject).RepositoryItem;

            List<string> columns = new List<string>();
            IxleRenDesignTimeObject conditionObject = null;
            // Each SQLColumn adds its dbcolumnname in dictionary order; of the conditions, only
            // one whose name equals condition is kept, and the last one if several share that
            // name.
            foreach (IxleRenDesignTimeObject dto in definition.ObjectDictionary)
            {
                if (dto.RepositoryItem.ObjectType == IxleRenObjectType.SQLColumn)
                {
                    columns.Add(dto.RepositoryItem.GetAttribute<string>("dbcolumnname"));
                }
                else if (dto.RepositoryItem.ObjectType == IxleRenObjectType.SQLCondition && dto.RepositoryItem.ObjectName == condition)
                {
                    conditionObject = dto;
                }
            }
            // A null condition means no where clause; a named condition that the definition lacks
            // throws.
            if (condition != null && conditionObject == null)
            {
                throw new ArgumentException("View definition '" + select + "' has no condition '" + condition + "'.", "condition");
            }

            List<StatementParameter> parameters = new List<StatementParameter>();
            string where = null, order = null, group = null;
            if (conditionObject != null)
            {
                where = conditionObject.RepositoryItem.GetAttribute<string>("where");
                order = conditionObject.RepositoryItem.GetAttribute<string>("orderby");
                group = conditionObject.RepositoryItem.GetAttribute<string>("groupby");
                // Parameters are numbered by their position among the condition's children, so the
                // first child fills {0}, the second {1}, and so on.
                foreach (IxleRenDesignTimeObject child in ((IxleRenAbstractObject)conditionObject).Children)
                {
                    string name = child.RepositoryItem.ObjectName;
                    // A request parameter wins over the child's defaultvalue; if two request
                    // parameters share a name, the first one is used, and a null requestParameters
                    // leaves every parameter at its default.
                    RequestParameter given = (requestParameters ?? new RequestParameter[0]).FirstOrDefault(p => p.Name == name);
                    StatementParameter parameter = new StatementParameter(name, parameters.Count, false);
                    parameter.Value = given != null ? given.Value : child.RepositoryItem.GetAttribute<string>("defaultvalue");
                    parameters.Add(parameter);
                }
            }
            // Columns are joined with ", ", so ODS_ID and ODS_PRIORITY give "ODS_ID,
            // ODS_PRIORITY".
            return new DataRequestInfo(null, string.Join(", ", columns.ToArray()), root.GetAttribute<string>("tables"),
                where, order, group, root.GetAttribute<int>("rowsperpage"), parameters.ToArray());
        }

        /// <summary>
        /// Returns the rows of the 1-based page (RowsPerPage rows a page; all rows when it is 0).
        /// </summary>
        public DataSet GetDataAsDataSet(DataRequestInfo request, int pageNumber)
        {
            RepositoryItem aliasItem = fRepository.ReadItemByOId(request.DatabaseAliasReference.SystemOId, request.DatabaseAliasReference.ItemOId, 0, false);
            using (DBAccess db = DBAccessFactory.CreateConcreteDataAccessObject(DatabaseAlias.CreateFromRepositoryItem(aliasItem)))
            {
                DbCommand command = db.DataAdapter.SelectCommand;
                command.Parameters.Clear();
                StatementParameter[] parameters = request.StatementParameters ?? new StatementParameter[0];
                // names is indexed by each parameter's Number, which must run from 0 to the count
                // minus one, as GetDataRequestInfo numbers them; any other Number throws
                // IndexOutOfRangeException.
                string[] names = new string[parameters.Length];
                foreach (StatementParameter parameter in parameters)
                {
                    DbParameter dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = db.ParameterIdentifierPrefix + parameter.Name;
                    dbParameter.Value = parameter.Value ?? DBNull.Value;
                    command.Parameters.Add(dbParameter);
                    names[parameter.Number] = dbParameter.ParameterName;
                }
                string sql = "SELECT " + request.Columns + " FROM " + request.Tables;
                if (!string.IsNullOrEmpty(request.Condition))
                {
                    // Each {n} becomes the prefixed name of parameter n: with prefix "@", "ODS_ID
                    // = {0}" and parameter ID give "ODS_ID = @ID". Any brace that is not a
                    // placeholder makes string.Format throw FormatException.
                    sql += " WHERE " + string.Format(request.Condition, names);
                }
                if (!string.IsNullOrEmpty(request.Group))
                {
                    sql += " GROUP BY " + request.Group;
                }
                if (!string.IsNullOrEmpty(request.Order))
                {
                    sql += " ORDER BY " + request.Order;
                }
                command.CommandText = sql;
                db.CheckConnection();
                DataSet result = new DataSet();
                DataTable table = new DataTable(request.Tables);
                result.Tables.Add(table);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // The columns come from the reader, so they follow what the SQL returns.
                        table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    }
                    // Paging reads and discards rows: with 20 rows a page, page 3 skips 40 rows
                    // and keeps rows 41 to 60. A page number of 0 or less gives a skip that is not
                    // positive, so the first page comes back.
                    int skip = request.RowsPerPage > 0 ? (pageNumber - 1) * request.RowsPerPage : 0;
                    object[] values = new object[reader.FieldCount];
                    // The loop stops once the table holds RowsPerPage rows; with RowsPerPage 0 or
                    // less it reads to the end.
                    while (reader.Read() && (request.RowsPerPage <= 0 || table.Rows.Count < request.RowsPerPage))
                    {
                        if (skip > 0)
                        {
                            skip--;
                            continue;
                        }
                        // One values array serves every row; Rows.Add copies its contents into the
                        // new row.
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                }
                return result;
            }
        }
    }
}
