namespace IxleRen.Common.Types
{
    /// <summary>
    /// What a filter script sees of the filter: its parameters, printer and postage definition,
    /// the envelope builder and the stack generation.
    /// </summary>
    public interface IOdinFilter
    {
        void SetParam(string parameterName, object parameterValue);

        string GetParam(string parameterName);

        void DefinePrinterByName(string printerName, IxleRenObjectType type);

        void DefinePrinterByOId(string printerOId);

        void DefinePostageDefinitionByName(string postageDefinitionName);

        void DefinePostageDefinitionByOId(string postageDefinitionOId);

        IOdinEnvelope EnumEnvelopes();

        IOdinGenStackResult Gen_Stack(string updateParameter, string customStackColumns);

        void RunFilter(string filterScriptName);
    }

    /// <summary>
    /// The context object of a filter script.
    /// </summary>
    public interface IOdinFilterComponentContext
    {
        IOdinFilter Filter { get; }
    }

    /// <summary>
    /// The id of the stack that Gen_Stack created (empty when no record was assigned) and the
    /// number of records assigned to it.
    /// </summary>
    public interface IOdinGenStackResult
    {
        string NewStackId { get; }

        int UpdatedRecordCount { get; }
    }
}
