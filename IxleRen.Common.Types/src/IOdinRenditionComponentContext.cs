namespace IxleRen.Common.Types
{
    /// <summary>
    /// The context object of the scripts of the rendition component: the process in work, its
    /// selection, job order and direct-print stack type, and the job whose script runs.
    /// </summary>
    public interface IOdinRenditionComponentContext
    {
        string CurrentProcessId { get; }

        string JobOrder { get; set; }

        string ProcessSelect { get; set; }

        int StackType { get; set; }

        IOdinDataRow CurrentJobRecord { get; }

        bool HasData(OdinDataRowType dataType);
    }
}
