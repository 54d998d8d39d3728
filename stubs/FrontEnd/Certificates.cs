// Stand-in for the broker's trading front end (not available): the client's signing certificates -
// an enrolled certificate whose test signature it made is kept and listed on the ClientCertificate flow.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace FrontEnd
{
    public sealed partial class Market
    {
        private readonly List<ClientCertificateEntity> _certificates = new List<ClientCertificateEntity>();

        /// <summary>
        /// An enrolment is taken when its test signature is a valid signature made with the
        /// certificate enrolled; the certificate is then the user's own and active.
        /// </summary>
        public void Enroll(EnrollCertificateEntity request)
        {
            try
            {
                var cms = new SignedCms();
                cms.Decode(request.TestSignature);
                cms.CheckSignature(true);
                if (request.Certificate == null || !cms.SignerInfos.Cast<SignerInfo>().Any(s => s.Certificate != null && s.Certificate.RawData.SequenceEqual(request.Certificate)))
                    throw new CryptographicException("the test signature is not made with the certificate enrolled");
            }
            catch (Exception e) when (e is CryptographicException || e is ArgumentException)
            {
                Console.Error.WriteLine("front end stand-in: certificate refused: " + e.Message);
                return;
            }
            lock (_lock)
            {
                var certificate = new ClientCertificateEntity
                {
                    IdLogin = IdAccount, IdCertificate = _certificates.Count + 1, State = CertificateStateType.Active, Type = CertificateType.UserPKI,
                    Alias = request.Alias, Description = request.Description, Certificate = request.Certificate, Version = _certificates.Count + 1, Operation = Operation.Inserted,
                };
                _certificates.Add(certificate);
                Emit(EntityType.ClientCertificate, 0, certificate);
            }
        }
    }
}
