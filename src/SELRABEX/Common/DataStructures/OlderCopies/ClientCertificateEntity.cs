/*
 * Certificate record for a login, holding state, type, alias, description, device id and the raw
 * certificate bytes. It is keyed by the 64-bit IdCertificate through IIdCompressed<Int64>.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ClientCertificateEntity : EntityBase, IIdCompressed<Int64>
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientCertificate; }
        }

        public Int32 IdLogin { get; set; }
        public Int64 IdCertificate { get; set; }
        public CertificateStateType State { get; set; }
        public CertificateType Type { get; set; }
        public String Alias { get; set; }
        public String Description { get; set; }
        public string IdDevice { get; set; }
        public Byte[] Certificate { get; set; }

        private X509Certificate2Collection _x509;

        public X509Certificate2Collection X509
        {
            // Parses Certificate into a one-item collection on first read and keeps that
            // collection, so later changes to Certificate do not show up here. Null or unparsable
            // bytes make the X509Certificate2 constructor throw on that first read.
            get { return _x509 ?? (_x509 = new X509Certificate2Collection(new X509Certificate2(Certificate))); }
        }

        public Int64 IdCompressed
        {
            get { return IdCertificate; }
        }
    }
}
