using SELRABEX.Common.Helpers;
using System.Security.Cryptography.X509Certificates;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Сертификат клиента
    /// </summary>
    public sealed class ClientCertificateEntity:EntityBase,IIdCompressed<long>
    {
        /// <summary>
        /// This caches the decoded collection. It is built only once from Certificate, so assigning
        /// a new Certificate afterwards does not change X509.
        /// </summary>
        X509Certificate2Collection _x509;

        /// <summary>
        /// Идентификатор типа сущности
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.ClientCertificateEntity; }
        }

        /// <summary>
        /// Идентификатор клиентского логина
        /// </summary>
        public int IdLogin { get; set; }

        /// <summary>
        /// Идентификатор сертификата
        /// </summary>
        public long IdCertificate { get; set; }

        /// <summary>
        /// Состояниие сертификата
        /// </summary>
        public CertificateStateType State { get; set; }

        /// <summary>
        /// Тип сертиификата
        /// </summary>
        public CertificateType Type { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Идентификатор физического устройства
        /// </summary>
        public string IdDevice { get; set; }

        /// <summary>
        /// DER-представление сертификата
        /// </summary>
        public byte [] Certificate { get; set; }

        /// <summary>
        /// Rукодированный сертификат
        /// </summary>
        public X509Certificate2Collection X509
        {
            get
            {
                // The collection is decoded lazily on first access. A null or malformed
                // Certificate makes the X509Certificate2 constructor throw at that point. Access
                // is not locked, so two threads may each decode a copy.
                return _x509 ?? (_x509 = new X509Certificate2Collection(new X509Certificate2(Certificate)));
            }
        }
        
        /// <summary>
        /// Идентификатор сжатого объекта
        /// </summary>
        public long IdCompressed
        {
            // The compressed id is a long, to match IdCertificate.
            get { return IdCertificate; }
        }
    }
}
