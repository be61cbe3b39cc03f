/*
 * Printer kinds 0 to 4. Undefined, Print, EMail and OdinStream are aliases, so OdinStream equals
 * Outsourcing (2).
 */
namespace IxleRen.Common.Types
{
    public enum OdinPrinterType
    {
        Unknown,

        Online,

        Outsourcing,

        Email,

        Mobile,
        Undefined = Unknown,

        // The names 026 gives these printers.
        Print = Online,
        EMail = Email,
        OdinStream = Outsourcing
    }
}
