/*
 * Categories use distinct powers of two up to 256. Without Flags, a combination such as
 * Studio|Odin (9) prints as "9".
 */
namespace IxleRen.Common.Types
{
    public enum IxleRenCategory
    {
        None = 0,
        Studio = 1,
        Administration = 2,
        Calvetro = 4,
        Odin = 8,
        Xdata = 16,
        LimitedAdministration = 32,
        CalvetroWebService = 64,
        CalvetroWebServiceNonSaving = 128,
        Views = 256
    }
}
