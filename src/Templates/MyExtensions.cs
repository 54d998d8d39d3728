/*
 * Helpers used when printing certificate details: one takes the CN value from a distinguished
 * name, and one gives a short name for the public key algorithm.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Templates
{
    public static class MyExtensions
    {
        public static string CommonName(this X500DistinguishedName name)
        {
            // For "CN=Test, O=Org" this returns "Test"; a name with no CN part makes First throw.
            return (from item in name.Name.Split(',') let trimmed = item.Trim() where trimmed.StartsWith("CN=") select trimmed.Substring(3)).First();
        }

        public static string AlgorithmFriendlyName(this X509Certificate2 cert)
        {
            if (cert.PublicKey.Oid.FriendlyName.Contains("ГОСТ"))
                return "GOST";
            return cert.PublicKey.Oid.FriendlyName;
        }
    }
}
