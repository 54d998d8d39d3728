/*
 * Holds a login-by-connection-key request whose dotted protocol version string ProtocolVersionInt
 * converts to and from a single integer, returning negative codes when the string cannot be
 * parsed.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AuthorizeWithConnectionKeyEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtAuthorizeWithConnectionKey; }
        }

        public string Login { get; set; }

        public long ConnectionKey { get; set; }

        public string ProtocolVersion { get; set; }

        public int ProtocolVersionInt
        {
            get
            {
                //При ошибке возвращает отрицательное число - код ошибки.
                // -2 - пустая строка, т.е. стандартная версия протокола
                // -3 - неверный формат строки
                // -4 - части версии не являются числами
                if (string.IsNullOrEmpty(ProtocolVersion))
                    return -2;

                string[] versions = ProtocolVersion.Split('.');
                // The version must have exactly two parts: "3.17" passes, while "3" or "3.17.1"
                // give -3.
                if (versions.Length != 2)
                    return -3;

                int top, bottom;
                if (!int.TryParse(versions[0], out top) || !int.TryParse(versions[1], out bottom))
                    return -4;

                // Packs major and minor into one number: "3.17" gives 3 * 100000 + 17 = 300017, so
                // the minor part must stay below 100000 for the value to convert back.
                return top * 100000 + bottom;
            }
            set
            {
                // Inverse of the getter: 300017 gives 300017 / 100000 = 3 and 300017 % 100000 =
                // 17, so "3.17".
                ProtocolVersion = string.Format("{0}.{1}", value / 100000, value % 100000);
            }
        }

        /// <summary>
        /// Уникальный идентификатор устройства 
        /// </summary>
        public string IdDevice { get; set; }
    }
}
