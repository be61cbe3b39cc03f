namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of a stack in work: its current stack, envelope and job rows.
    /// </summary>
    public interface IOdinStackContext
    {
        IOdinReadOnlyDataRow CurrentStack { get; }

        IOdinReadOnlyDataRow CurrentEnvelope { get; }

        IOdinReadOnlyDataRow CurrentJob { get; }

        bool HasData(OdinDataRowType dataType);
    }
}
