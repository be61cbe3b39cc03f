/*
 * SMTP delivery choices numbered 0 to 2 in declared order.
 */
namespace IxleRen.Common.Types
{
    public enum OdinSmtpDeliveryMethod
    {
        Network,

        SpecifiedPickupDirectory,

        PickupDirectoryFromIis
    }
}
