/*
 * Contract for a cursor-style database layer. Connections are registered under an owner index and
 * an alias name, and datasets under a dataset index string. Nearly every navigation, read, write,
 * SQL and transaction member takes that dataset index as its first argument. InitDataSet names
 * both the owner index and the alias that InitDatabase registered. The same keys come back in
 * Close, CloseDatabase and Clear, which release one dataset, one connection, or everything under
 * an owner.
 */
namespace IxleRen.Common.Types
{
    public interface IVirtualDatabase
    {
        void Initialize();

        /// <summary>
        /// A connection is keyed by the owner index plus the alias name. CloseDatabase takes the
        /// same pair to release it.
        /// </summary>
        bool InitDatabase(string ownerIndex, string aliasName, DatabaseAlias databaseAlias);

        void InitDataSet(string ownerIndex, string datasetIndex, string aliasName, string tableName);

        bool Bof(string datasetIndex);

        bool Eof(string datasetIndex);

        void Index(string datasetIndex, string idx);

        void First(string datasetIndex);

        void Last(string datasetIndex);

        void Next(string datasetIndex);

        void Prev(string datasetIndex);

        void Move(string datasetIndex, int relativeIndex);

        int Count(string datasetIndex);

        /// <summary>
        /// Find matches the positional index field values, while Search takes a single expression
        /// string.
        /// </summary>
        bool Find(string datasetIndex, params string[] idxFields);

        bool Search(string datasetIndex, string expression);

        string Read(string datasetIndex, string[] fields, string delimiter, string quote);

        /// <summary>
        /// Update and Delete address a row by number, while Append and Insert take only field
        /// values.
        /// </summary>
        void Update(string datasetIndex, int rowNum, params string[] fields);

        void Append(string datasetIndex, params string[] fields);

        void Insert(string datasetIndex, params string[] fields);

        void Delete(string datasetIndex, int rowNum);

        DBField GetField(string datasetIndex, string fieldName);

        void PutField(string datasetIndex, string fieldName, object fieldValue);

        /// <summary>
        /// The SQL members key on the dataset index, so a statement belongs to one dataset.
        /// StoredProcedure below takes an alias name instead.
        /// </summary>
        void PrepareSQL(string datasetIndex, params object[] parameters);

        void OpenSQL(string datasetIndex);

        void SetSQL(string datasetIndex, string sqlString);

        void SetExecSQL(string datasetIndex, string sqlString, params object[] parameters);

        void ExecSQL(string datasetIndex);

        void CloseSQL(string datasetIndex);

        void StoredProcedure(string aliasName, string procName, params object[] parameters);

        /// <summary>
        /// Transactions are started, committed and rolled back per dataset index, not per
        /// connection.
        /// </summary>
        void StartTransaction(string datasetIndex);

        void Commit(string datasetIndex);

        void Rollback(string datasetIndex);

        void CloseDatabase(string ownerIndex, string aliasName);

        string FindValue(string datasetIndex, string filter, string formattingRule, params string[] resultFields);

        /// <summary>
        /// The connection comes back as object, so callers must cast it to the concrete type.
        /// </summary>
        object GetConnection(string aliasName);
        
        void Close(string datasetIndex);

        void Clear(string ownerIndex);
    }
}
