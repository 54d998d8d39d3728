/*
 * Serves client certificates to the certificate storage interface by looking up each id in the
 * DataStorageShared certificate collection.
 */
using System.Collections.Concurrent;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    public class DataStorageCertificatesImplementation : SELRABEX.Common.DataStructures.IDataStorageForCertificates
    {
        public ClientCertificateEntity GetClientCertificate(long idCertificate)
        {
            return DataStorageShared.ClientCertificates[idCertificate];
        }
    }
}
