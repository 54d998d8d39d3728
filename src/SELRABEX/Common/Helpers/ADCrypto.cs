/*
 * Finds the certificate in the current user's personal store whose thumbprint matches the given
 * raw certificate bytes and that has a private key, then signs UTF-8 text as a CMS SignedData with
 * it. LoadContext keeps that certificate in a Context, while SignMessage looks it up again on
 * every call. UnloadContext releases the certificate a context holds. Failures in loading or
 * signing are logged under "crypto" and returned as false instead of thrown.
 */
using System;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Signs order texts (PKCS#7) with the user's certificate. The certificate comes as its raw
    /// bytes; the private key is taken from the matching certificate in the current user's store.
    /// </summary>
    public static class ADCrypto
    {
        /// <summary>
        /// A loaded signing certificate (with its private key).
        /// </summary>
        public class Context
        {
            public ClientCertificateEntity SignerCertificate { get; set; }
            internal X509Certificate2 Certificate { get; set; }
        }

        private static X509Certificate2 FindWithPrivateKey(byte[] certificate)
        {
            // Null or empty bytes give null before any parsing, which callers turn into false.
            if (certificate == null || certificate.Length == 0)
                return null;
            // Bytes that are not a certificate make this constructor throw, and the callers' catch
            // blocks log that.
            var thumbprint = new X509Certificate2(certificate).Thumbprint;
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                // validOnly is false, so expired or untrusted certificates still match. The first
                // match with a private key wins, and null comes back when there is none.
                return store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false)
                    .OfType<X509Certificate2>().FirstOrDefault(c => c.HasPrivateKey);
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Loads the certificate with its private key; with signTestMessage a test text is signed
        /// first and a failure there fails the load.
        /// </summary>
        public static bool LoadContext(byte[] certificate, out Context context, bool signTestMessage = false, string alias = null)
        {
            context = null;
            try
            {
                var x509 = FindWithPrivateKey(certificate);
                if (x509 == null)
                    return false;
                // The test signature uses the whole key path, so an unusable private key makes the
                // load fail here instead of at the first real order.
                if (signTestMessage && Sign("test", x509, false) == null)
                    return false;
                context = new Context
                {
                    Certificate = x509,
                    SignerCertificate = new ClientCertificateEntity { Certificate = certificate, Alias = alias }
                };
                return true;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("ADCrypto.LoadContext", e, "crypto");
                return false;
            }
        }

        public static bool SignMessage(string message, byte[] certificate, bool detached, out byte[] signature)
        {
            signature = null;
            try
            {
                var x509 = FindWithPrivateKey(certificate);
                if (x509 == null)
                    return false;
                // With detached true the message text is left out of the signature, so a verifier
                // must supply the same text.
                signature = Sign(message, x509, detached);
                return signature != null;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("ADCrypto.SignMessage", e, "crypto");
                return false;
            }
        }

        public static void UnloadContext(Context context)
        {
            if (context == null) return;
            // A second call finds Certificate already null and does nothing more.
            context.Certificate?.Reset();
            context.Certificate = null;
        }

        private static byte[] Sign(string message, X509Certificate2 certificate, bool detached)
        {
            // A verifier must encode the text as UTF-8 to get the same signed bytes.
            var cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(message)), detached);
            cms.ComputeSignature(new CmsSigner(certificate));
            return cms.Encode();
        }
    }
}
