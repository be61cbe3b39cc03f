/*
 * Database driver for scripts that runs queries and procedures with parameters, moves through rows
 * with First, Last, Next, Prev, Eof and RowCount, reads fields by name, applies records and
 * controls transactions.
 */
namespace IxleRen.Common.Types {
    public interface IDbDriver {

        /// <summary>
        /// statementParameters is a params array, so callers may pass zero or more
        /// StatementParameter values inline.
        /// </summary>
        void StartQuery(bool open, string statement, params StatementParameter[] statementParameters);

        string GetField(string fieldName);

        /// <summary>
        /// The two DefineContainer overloads differ only in the delimiter, which is a single int
        /// here and a string list in the other.
        /// </summary>
        void DefineContainer(int usingMode, string fieldName, int delimiter);

        void DefineContainer(int usingMode, string fieldName, string delimiterList);

        int RowCount();

        bool Eof();

        void First();

        void Last();

        void Next();

        void Prev();

        void Close();

        void StartProcedure(string procedureName, int usingMode, params DBParameter[] procedureParameters);

        void StartProcedure(string procedureName, params DBParameter[] procedureParameters);

        void AddDataRecord(params object[] columnValues);

        void AssignSimpleParameterNames(string parameterNames);

        void ApplyDataRecord();

        void ApplyDataSet();
        
        string ErrorMessageText { get; }

        void StartTransaction();

        void Commit();

        void Rollback();
    }
}
