using System;
using System.Security.Cryptography.X509Certificates;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Pdf
{
    /// <summary>
    /// The signer of the PDF documents of an e-mail: the certificate, with its private key, that
    /// signs them, taken from a PFX file or from a certificate store.
    /// </summary>
    public class OdinPdfSigner : IOdinPdfSigner
    {
        private OdinPdfSigner(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        public X509Certificate2 Certificate { get; private set; }

        public static IOdinPdfSigner CreatePdfSigner(string pfxFileName, string password)
        {
            return Check(new X509Certificate2(pfxFileName, password, X509KeyStorageFlags.Exportable));
        }

        /// <summary>
        /// Takes the first certificate of the store that matches; validOnly leaves out the ones
        /// that are not valid.
        /// </summary>
        public static IOdinPdfSigner CreatePdfSigner(OdinStoreName storeName, OdinStoreLocation storeLocation, OdinX509FindType findType, object findValue, bool validOnly)
        {
            X509Store store = new X509Store((StoreName)(int)storeName, (StoreLocation)(int)storeLocation);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                X509Certificate2Collection found = store.Certificates.Find((X509FindType)(int)findType, findValue, validOnly);
                if (found.Count == 0)
                {
                    throw new InvalidOperationException(string.Format("The store {0}/{1} holds no certificate with {2} '{3}'.", storeLocation, storeName, findType, findValue));
                }
                return Check(found[0]);
            }
            finally
            {
                store.Close();
            }
        }

        private static OdinPdfSigner Check(X509Certificate2 certificate)
        {
            if (!certificate.HasPrivateKey)
            {
                throw new InvalidOperationException(string.Format("The certificate '{0}' has no private key to sign with.", certificate.Subject));
            }
            return new OdinPdfSigner(certificate);
        }
    }
}
