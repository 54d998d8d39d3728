/*
 * Carries the client and device details sent with an authentication request: credentials, client
 * and protocol versions, OS, hardware, screen, device identifiers, local time, directories and
 * connection address. Only ClientIp and MacAdress apply a rule on assignment; all other members
 * store values as given.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AuthenticationRequestEntity : EntityBase
    {
        private string _clientIp;
        private string _macAdress; 

        #region ISerializable Members

        /// <summary>
        /// Returns the fixed entity type tag for this class, so code that dispatches on TypeID can
        /// recognise it without checking the runtime type.
        /// </summary>
        public override EntityType TypeID
        {
            get
            {
                return EntityType.AuthenticationRequestEntity;
            }
        }
        
        #endregion

        public string Login { get; set; }

        
        public string Password { get; set; }

        
        public string ClientIp
        {
            get { return _clientIp; }
            // Values longer than 255 characters are cut to their first 255; null and shorter
            // strings are stored unchanged. For example, a 300-character string keeps only
            // characters 0 to 254.
            set { _clientIp = value != null && value.Length > 255 ? value.Substring(0, 255) : value; }
        }

        public string ClientVersion { get; set; }


        
        public string DeveloperCode { get; set; } // Код разработчика клиента

        
        public string ProtocolVersion { get; set; } // Альтернативный способ определения версии клиента

        
        public string OsVersion { get; set; }

        public OsType OsType { get; set; }

        public CryptoType CryptoType { get; set; }

        
        public int RamSize { get; set; }

        
        public string DeviceModel { get; set; }

        public int ScreenWidth { get; set; }

        public int ScreenHeight { get; set; }

        
        public int CpuFrequency { get; set; }

        
        public int CpuCoreNumber { get; set; }

        
        public string CpuType { get; set; } // X86, ARM

        
        public string MacAdress
        {
            get { return _macAdress; }
            // Same 255-character cut as ClientIp.
            set { _macAdress = value != null && value.Length > 255 ? value.Substring(0, 255) : value; } // Уникальный номер железки
        }

        
        public string IdDevice { get; set; }

        public ClientType ClientType { get; set; }

        
        public DateTime LocalTime { get; set; }

        
        public string HomeDir { get; set; }

        
        public string FilesDir { get; set; }

        
        public string UserName { get; set; }

        public string ConnectionIp { get; set; }
    }
}
