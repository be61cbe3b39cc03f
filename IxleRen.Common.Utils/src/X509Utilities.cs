using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Windows.Forms;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Certificate lookup helpers. Every store they open is closed in finally, even when selection
    /// or search throws.
    /// </summary>
    public static class X509Utilities
    {
        /// <summary>
        ///   allows the user to pick a certificate from a CryptoAPI certificate store.
        /// </summary>
        /// <param name="storeName"> The name of the CryptoAPI store from which you want to choose a certificate. </param>
        /// <param name="storeLocation"> The store location to open. </param>
        /// <param name="title"> The title of the dialog box that displays certificates from which to choose. </param>
        /// <param name="message"> The instruction of the dialog box that displays certificates from which to choose. </param>
        /// <returns>The X509 certificate.</returns>
        public static X509Certificate2 SelectCertificate(
            StoreName storeName, StoreLocation storeLocation, string title, string message)
        {
            var x509Store = new X509Store(storeName, storeLocation);
            x509Store.Open(OpenFlags.ReadOnly);
            try
            {
                // Shows a modal Windows Forms dialog, so this must run on a UI-capable thread.
                var certs = X509Certificate2UI.SelectFromCollection(
                            x509Store.Certificates,
                            title,
                            message,
                            X509SelectionFlag.SingleSelection);

                if (certs.Count > 0)
                {
                    // Only the first certificate is returned. Cancel or an empty selection returns
                    // null.
                    return certs[0];
                }

                return null;
            }
            finally
            {
                x509Store.Close();
            }
        }

        /// <summary>
        ///   allows the user to pick a certificate from the CryptoAPI certificate store.
        /// </summary>
        /// <returns> The X509 certificate. </returns>
        public static X509Certificate2 SelectCertificate()
        {
            return SelectCertificate(
                StoreName.My,
                StoreLocation.CurrentUser,
                SR.Certificate,
                SR.SelectCertificate);
        }

        /// <summary>
        ///   To find X509 certificate from the CryptoAPI certificate store.
        /// </summary>
        /// <param name="storeName"> The name of the CryptoAPI store from which you want to find the certificate. </param>
        /// <param name="storeLocation"> The store location to open. </param>
        /// <param name="findType"> The type of search to perform. </param>
        /// <param name="findValue"> The search value. </param>
        /// <param name="validOnly"> Specify true to return only valid certificates; otherwise, false. </param>
        /// <returns> The X509 certificate if the find criteria matches , else null. </returns>
        public static X509Certificate2 FindCertificate(
            StoreName storeName,
            StoreLocation storeLocation,
            X509FindType findType,
            object findValue,
            bool validOnly)
        {
            var x509Store = new X509Store(storeName, storeLocation);
            x509Store.Open(OpenFlags.ReadOnly);
            try
            {
                // With validOnly true, certificates that fail chain validation are left out; if
                // none remain, null is returned.
                var certs = x509Store.Certificates.Find(findType, findValue, validOnly);
                if (certs.Count > 0)
                {
                    // When several certificates match, the first one in store order is returned.
                    return certs[0];
                }

                return null;
            }
            finally
            {
                x509Store.Close();
            }
        }

        /// <summary>
        ///   To get the X509Certificate from the pfx file
        /// </summary>
        /// <param name="pfxFileName"> Path of the pfx file </param>
        /// <param name="password"> Password to access the pfx file </param>
        /// <returns> The X509 Certificate </returns>
        public static X509Certificate2 GetCertificateFromPfxFile(string pfxFileName, string password)
        {
            if (string.IsNullOrEmpty(pfxFileName))
            {
                // Raised for an empty path as well as for null.
                throw new System.ArgumentNullException("pfxFileName");
            }

            if (!File.Exists(pfxFileName))
            {
                throw new FileNotFoundException(SR.CertificateNotFound, pfxFileName);
            }

            // The password argument is decrypted with the "PFX" key name before use, so callers
            // must pass the encrypted form, not the plain password.
            string decrpytedString = CryptString.Decrypt(password, null, "PFX");
            return new X509Certificate2(pfxFileName, decrpytedString);
        }
    }
}
