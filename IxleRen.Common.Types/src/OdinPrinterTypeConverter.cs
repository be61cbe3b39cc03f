/*
 * Converts in both directions between the Odin printer types and the repository object types of
 * printer definitions, pairing Online with Printer, Outsourcing with OutsourcingPrinter and Email
 * with EMailPrinter.
 */
using System;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// Maps the Odin printer types to the repository object types of the printer definitions
    /// (Printer, EMailPrinter, OutsourcingPrinter) and back.
    /// </summary>
    public static class OdinPrinterTypeConverter
    {
        /// <summary>
        /// Any printer type other than the three mapped ones, Unknown included, raises
        /// ArgumentOutOfRangeException carrying the value, so an Unknown returned by the reverse
        /// method throws if passed back here.
        /// </summary>
        public static IxleRenObjectType ConvertOdinPrinterTypeToCalvetroObjectType(OdinPrinterType printerType)
        {
            switch (printerType)
            {
                case OdinPrinterType.Online:
                    return IxleRenObjectType.Printer;
                case OdinPrinterType.Outsourcing:
                    return IxleRenObjectType.OutsourcingPrinter;
                case OdinPrinterType.Email:
                    return IxleRenObjectType.EMailPrinter;
                default:
                    throw new ArgumentOutOfRangeException("printerType", printerType, null);
            }
        }

        public static OdinPrinterType ConvertCalvetroObjectTypeToOdinPrinterType(IxleRenObjectType objectType)
        {
            switch (objectType)
            {
                case IxleRenObjectType.Printer:
                    return OdinPrinterType.Online;
                case IxleRenObjectType.OutsourcingPrinter:
                    return OdinPrinterType.Outsourcing;
                case IxleRenObjectType.EMailPrinter:
                    return OdinPrinterType.Email;
                // Every other object type maps to Unknown instead of failing, so this direction
                // accepts any repository object type.
                default:
                    return OdinPrinterType.Unknown;
            }
        }
    }
}
