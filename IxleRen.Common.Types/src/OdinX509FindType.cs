/*
 * Certificate search criteria numbered 0 to 14 in declared order. Only FindByThumbprint is set
 * explicitly, and each later member takes the previous value plus one.
 */
namespace IxleRen.Common.Types
{
    public enum OdinX509FindType
    {
        FindByThumbprint = 0,
        FindBySubjectName,
        FindBySubjectDistinguishedName,
        FindByIssuerName,
        FindByIssuerDistinguishedName,
        FindBySerialNumber,
        FindByTimeValid,
        FindByTimeNotYetValid,
        FindByTimeExpired,
        FindByTemplateName,
        FindByApplicationPolicy,
        FindByCertificatePolicy,
        FindByExtension,
        FindByKeyUsage,
        FindBySubjectKeyIdentifier
    }
}
