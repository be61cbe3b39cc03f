namespace IxleRen.Common.Types
{
    /// <summary>
    /// Output channel type.
    /// </summary>
    public enum OdinPrinterType
    {
        Unknown,

        Online,

        Outsourcing,

        Email
    }
}
