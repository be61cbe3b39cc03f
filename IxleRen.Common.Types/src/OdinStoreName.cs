/*
 * Certificate store names numbered from 1 to 8; 0 has no name.
 */
namespace IxleRen.Common.Types
{
    public enum OdinStoreName
    {
        AddressBook = 1,

        AuthRoot,

        CertificateAuthority,

        Disallowed,

        My,

        Root,

        TrustedPeople,

        TrustedPublisher
    }
}
