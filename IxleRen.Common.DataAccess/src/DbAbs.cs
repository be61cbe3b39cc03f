using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;

namespace IxleRen.Common.DataAccess
{
    /// <summary>
    /// Base of the database access classes: one connection, one shared command (DBCommand) and at
    /// most one transaction on it, for the ADO.NET provider named in the constructor.
    /// </summary>
    public abstract class DbAbs : IDisposable
    {
        /// <summary>
        /// The connection string, as the derived class may rewrite it.
        /// </summary>
        protected string fConnectionString;

        /// <summary>
        /// The prefix of parameter names in SQL text ("@" for SQL Server, ":" for Oracle).
        /// </summary>
        protected string fParameterIdentifierPrefix = string.Empty;

        private readonly DbProviderFactory fFactory;
        private DbCommand fCommand;
        private DbDataAdapter fDataAdapter;
        private bool fDisposed;

        protected DbAbs(string providerName, string connectionString)
        {
            fFactory = GetFactory(providerName);
            fConnectionString = connectionString;
            var connection = fFactory.CreateConnection();
            connection.ConnectionString = connectionString;
            fCommand = connection.CreateCommand();
        }

        private static DbProviderFactory GetFactory(string providerName)
        {
            switch (providerName)
            {
                case "System.Data.SqlClient":
                    return SqlClientFactory.Instance;
                case "System.Data.OracleClient":
                    return OracleClientFactory.Instance;
                default:
                    return DbProviderFactories.GetFactory(providerName);
            }
        }

        /// <summary>
        /// The command that every statement of this instance runs on; its connection is opened by
        /// CheckConnection.
        /// </summary>
        public DbCommand DBCommand
        {
            get { return fCommand; }
        }

        /// <summary>
        /// An adapter whose select command shares DBCommand's connection and transaction.
        /// </summary>
        public DbDataAdapter DataAdapter
        {
            get
            {
                if (fDataAdapter == null)
                {
                    fDataAdapter = fFactory.CreateDataAdapter();
                    fDataAdapter.SelectCommand = fCommand.Connection.CreateCommand();
                }
                fDataAdapter.SelectCommand.Transaction = fCommand.Transaction;
                fDataAdapter.SelectCommand.CommandTimeout = fCommand.CommandTimeout;
                return fDataAdapter;
            }
        }

        public string ConnectionString
        {
            get { return fConnectionString; }
        }

        public string ParameterIdentifierPrefix
        {
            get { return fParameterIdentifierPrefix; }
        }

        /// <summary>
        /// The name of the trace source that the statements are traced to.
        /// </summary>
        protected virtual string TraceSourceName
        {
            get { return "database"; }
        }

        public ITraceSource TraceSource
        {
            get { return CalvetroTraceSourceFactory.GetTraceSource(TraceSourceName); }
        }

        public virtual bool SupportsBindParametersByName
        {
            get { return false; }
        }

        public virtual bool BindParametersByName { get; set; }

        public bool InTransaction
        {
            get { return fCommand.Transaction != null; }
        }

        /// <summary>
        /// The name of a parameter as the provider's parameter collection expects it.
        /// </summary>
        protected internal virtual string GetParameterName(string parameterName)
        {
            return parameterName;
        }

        /// <summary>
        /// Opens the connection when it is not open (a broken one is closed first).
        /// </summary>
        public void CheckConnection()
        {
            var connection = fCommand.Connection;
            if (connection.State == ConnectionState.Broken)
            {
                connection.Close();
            }
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
        }

        public void StartTransaction()
        {
            if (InTransaction)
            {
                throw new InvalidOperationException("A transaction is already active.");
            }
            CheckConnection();
            fCommand.Transaction = fCommand.Connection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            var transaction = fCommand.Transaction;
            if (transaction == null)
            {
                throw new InvalidOperationException("No transaction is active.");
            }
            fCommand.Transaction = null;
            transaction.Commit();
        }

        public void RollbackTransaction()
        {
            var transaction = fCommand.Transaction;
            fCommand.Transaction = null;
            if (transaction != null && transaction.Connection != null)
            {
                transaction.Rollback();
            }
        }

        /// <summary>
        /// A provider parameter for a DBParameter: name, type, direction, size and value.
        /// </summary>
        public virtual DbParameter CreateParameter(DBParameter par)
        {
            var parameter = fFactory.CreateParameter();
            parameter.ParameterName = GetParameterName(par.Name);
            parameter.DbType = par.DBType;
            parameter.Direction = par.ParameterDirection;
            if (par.DBType == DbType.String || par.DBType == DbType.AnsiString)
            {
                parameter.Size = par.Size;
            }
            if (par.ParameterDirection == ParameterDirection.Input || par.ParameterDirection == ParameterDirection.InputOutput)
            {
                parameter.Value = par.Value ?? DBNull.Value;
            }
            return parameter;
        }

        /// <summary>
        /// Runs a statement whose {n} marks stand for the n-th parameter (as a SqlStatement gives
        /// them): a parameter with SimpleReplace is put into the text as it is, any other is bound
        /// under its name and the prefix of this database. Returns the number of rows affected.
        /// </summary>
        public int ExecuteSql(string statement, params DBParameter[] parameters)
        {
            fCommand.Parameters.Clear();
            var names = new string[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var statementParameter = parameters[i] as StatementParameter;
                if (statementParameter != null && statementParameter.SimpleReplace)
                {
                    names[i] = parameters[i].Text;
                }
                else
                {
                    names[i] = fParameterIdentifierPrefix + parameters[i].Name;
                    if (!fCommand.Parameters.Contains(GetParameterName(parameters[i].Name)))
                    {
                        fCommand.Parameters.Add(CreateParameter(parameters[i]));
                    }
                }
            }
            fCommand.CommandText = string.Format(statement, names);
            fCommand.CommandType = CommandType.Text;
            CheckConnection();
            return fCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes the command's text and parameters to the trace source (verbose).
        /// </summary>
        public void TraceDbCommand(DbCommand command)
        {
            var text = new StringBuilder(command.CommandText);
            foreach (DbParameter parameter in command.Parameters)
            {
                text.AppendFormat("{0}  {1} = '{2}'", Environment.NewLine, parameter.ParameterName, parameter.Value);
            }
            TraceSource.TraceEvent(TraceEventType.Verbose, 0, text.ToString());
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (fDisposed)
            {
                return;
            }
            fDisposed = true;
            if (disposing)
            {
                if (fCommand.Transaction != null)
                {
                    RollbackTransaction();
                }
                var connection = fCommand.Connection;
                if (fDataAdapter != null)
                {
                    fDataAdapter.Dispose();
                }
                fCommand.Dispose();
                connection.Dispose();
            }
        }
    }
}
