/*
 * Print states 0 to 5. None and the uppercase names are aliases sharing values 0 to 3.
 */
namespace IxleRen.Common.Types
{
    public enum OdinPrintState
    {
        NotPrinted,

        InWork,

        Ok,

        Error,

        ArchiveError,

        DeleteError,

        // The names 026 gives these states.
        None = NotPrinted,
        INPROGRESS = InWork,
        OK = Ok,
        ERROR = Error
    }
}
