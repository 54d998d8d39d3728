using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Запрос на аутентификацию
    /// </summary>
    public sealed class AuthenticationRequestEntity : EntityBase
    {
        private string _clientIp;

        private string _macAdress;

        public override EntityType TypeID
        {
            get { return EntityType.AUTH; }
        }

        /// <summary>
        /// Логин
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// IP-адрес клиента, от которого приходит аутентификация
        /// </summary>
        public string ClientIp
        {
            get { return _clientIp; }
            // Truncated to 255 characters. A null value throws NullReferenceException on Length.
            set { _clientIp = value.Length > 255 ? value.Substring(0, 255) : value; }
        }

        /// <summary>
        /// Версия клиентского приложения
        /// </summary>
        public string ClientVersion { get; set; }

        /// <summary>
        /// Код разработчика
        /// </summary>
        public string DeveloperCode { get; set; }

        /// <summary>
        /// Версия протокола
        /// </summary>
        public string ProtocolVersion { get; set; }

        /// <summary>
        /// Версия операционной системы
        /// </summary>
        public string OsVersion { get; set; }

        /// <summary>
        /// Тип операционной системы
        /// </summary>
        public OsType OsType { get; set; }

        /// <summary>
        /// Тип соединения, устанавливаемый в рамках этого клиента
        /// </summary>
        public CryptoType CryptoType { get; set; }

        /// <summary>
        /// Размер памяти устройства
        /// </summary>
        public int RamSize { get; set; }
        
        /// <summary>
        /// Модель устройства
        /// </summary>
        public string DeviceModel { get; set; }

        /// <summary>
        /// Ширина экрана
        /// </summary>
        public int ScreenWidth { get; set; }

        /// <summary>
        /// Высота экрана
        /// </summary>
        public int ScreenHeight { get; set; }

        /// <summary>
        /// Частота процессора
        /// </summary>
        public int CpuFrequency { get; set; }

        /// <summary>
        /// Количество ядер процессора
        /// </summary>
        public int CpuCoreNumber { get; set; }

        /// <summary>
        /// Тип процессора
        /// </summary>
        public string CpuType { get; set; }

        /// <summary>
        /// Mac-адрес
        /// </summary>
        public string MacAdress
        {
            get { return _macAdress; }
            // Truncated to 255 characters in the same way as ClientIp; null throws.
            set { _macAdress = value.Length > 255 ? value.Substring(0, 255) : value; }
        }

        /// <summary>
        /// id устройства
        /// </summary>
        public string IdDevice { get; set; }
        
        /// <summary>
        /// Тип клиента
        /// </summary>
        public ClientType ClientType { get; set; }

        /// <summary>
        /// Локальное время отправки запроса на аутентификацию
        /// </summary>
        public DateTime LocalTime { get; set; }

        /// <summary>
        /// Домашняя директория для пользователя
        /// </summary>
        public string HomeDir { get; set; }

        /// <summary>
        /// Директория для файлов пользователя
        /// </summary>
        public string FilesDir { get; set; }

        /// <summary>
        /// Имя пользователь из системы
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// IP-адрес, найденный по подключению
        /// </summary>
        public string ConnectionIp { get; set; }
    }
}
