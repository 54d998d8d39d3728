/*
 * Builds the text of a client's electronic order to register, replace or revoke a signing
 * certificate. GenerateOrder writes a header first: a message number derived from the action, the
 * initiator, the confirmation time and an outgoing number from GenerateClientNum. It then adds a
 * clause for the action, and GenerateCertificateInfo closes the text with the certificate's
 * details. Certificates are read through the static DataStorage, which must be assigned before any
 * call. A revocation cites the number its certificate's registration order would have had, rebuilt
 * from the stored certificate type.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using SELRABEX.Common.DataStructures;
using System.Text;

namespace Templates
{
    public class CertificateTemplates
    {
        /// <summary>
        /// Gives day, full month name, year and 24-hour time; the month name follows the current
        /// culture because no culture is passed to ToString.
        /// </summary>
        private const String _dateTimeFormat__ = "dd MMMM yyyy HH:mm";
        public static IDataStorageForCertificates DataStorage;
        /// <summary>
        /// The result has the form prefix-IdCertificate.letter, where the letter is the first
        /// character of the action's enum name; for example, prefix "AB", id 42 and Register give
        /// "AB-42.R".
        /// </summary>
        private static string GenerateClientNum(UpdateCertificateEntity entity, string prefix, bool isPreviousOrder)
        {
            var action = entity.Action;
            // The flag only matters for Revoke: the action is swapped for the one that would have
            // registered a certificate of the stored type, so the number points at that earlier
            // order.
            if (action == CertificateActionType.Revoke && isPreviousOrder)
            {
                switch (DataStorage.GetClientCertificate(entity.IdCertificate).Type)
                {
                    case CertificateType.RSA: action = CertificateActionType.Register; break;
                    case CertificateType.GOST: action = CertificateActionType.RegisterGOST; break;
                    case CertificateType.Asymmertic: action = CertificateActionType.Replase; break;
                    // For any other type, this message text is returned in place of a number and
                    // is embedded in the order as is.
                    default: return "Неожиданный тип сертификата";
                }
            }
            return new StringBuilder().AppendFormat("{0}-{1}.{2}", prefix, entity.IdCertificate, action.ToString()[0]).ToString();
        }

        /// <summary>
        /// Сгенерировать поручение
        /// </summary>
        /// <param name="Login">Логин</param>
        /// <param name="FullName">ФИО</param>
        public static string GenerateOrder(UpdateCertificateEntity entity, string Login, string FullName, string Prefix)
        {
            var sb = new StringBuilder();
            // The message number is the action's underlying value plus 12; an action with value 1
            // gives #13.
            sb.AppendFormat("Электронное сообщение по системе «Омега-Трейд» #{0}", (int)entity.Action + 12);
            sb.AppendFormat("\r\nКому: АО «ОМЕГА-ИНВЕСТ»");
            sb.AppendFormat("\r\nИнициатор: {0} ({1})", FullName, Login);
            sb.AppendFormat("\r\nПодтверждено инициатором: {0} (Мск)", entity.SignTime.ToString(_dateTimeFormat__));
            // False keeps the current action, so this is the number of the order being built.
            sb.AppendFormat("\r\nИсходящий номер: {0}", GenerateClientNum(entity, Prefix, false));
            // Fetched once here and used only after the switch, for the certificate details.
            var cert = DataStorage.GetClientCertificate(entity.IdCertificate);
            // Any action not listed here, such as Register, adds no clause, but the certificate
            // details are still appended.
            switch (entity.Action)
            {
                    #region Регистрация
                case CertificateActionType.RegisterGOST:
                    {
                        sb.AppendLine("\r\nНастоящим поручаю и уполномочиваю зарегистрировать дополнительный Сертификат ЭЦП, параметры которого подтверждены ниже,");
                        sb.AppendLine("использовать указанный Сертификат для аутентификации поручений, направленных от имени Инициатора по системе «Омега-Трейд»,");
                        sb.AppendLine("включая поручения на досрочный отзыв Сертификатов ЭЦП, кроме поручений на регистрацию (использование) иных дополнительных Сертификатов ЭЦП.");
                        break;
                    }
                    #endregion
                    #region Отзыв
                case CertificateActionType.Revoke:
                    {
                        sb.AppendLine("\r\nНастоящим поручаю и уполномочиваю незамедлительно прекратить дальнейшее использование для аутентификации поручений,");
                        // AppendFormat ends without a line break, so the next AppendLine closes
                        // the sentence.
                        sb.AppendFormat("направленных по системе «Омега-Трейд», Сертификата ЭЦП, ранее зарегистрированного в соответствии с поручением Инициатора #{0}.", GenerateClientNum(entity, Prefix, true));
                        sb.AppendLine();
                        break;
                    }
                    #endregion
                    #region Замена
                case CertificateActionType.Replase:
                    {
                        sb.AppendLine("\r\nНастоящим поручаю и уполномочиваю зарегистрировать Сертификат ЭЦП, параметры которого подтверждены ниже,");
                        sb.AppendLine("использовать указанный Сертификат для аутентификации любых поручений, направленных от имени Инициатора по системе «Омега-Трейд»,");
                        sb.AppendLine("включая поручения на регистрацию (использование) иных дополнительных Сертификатов ЭЦП, а также поручений на досрочный отзыв или замену дополнительных Сертификатов ЭЦП.");
                        break;
                    }
                    #endregion
            }
            // Only Revoke gets the short revocation variant of the details.
            GenerateCertificateInfo(sb, cert.Certificate, entity.Action==CertificateActionType.Revoke);
            return sb.ToString();
        }

        /// <summary>
        /// The X509Certificate2 constructor throws if the bytes cannot be parsed as a certificate,
        /// and the caller gets no partial text.
        /// </summary>
        private static void GenerateCertificateInfo(StringBuilder builder, byte[] cert, bool isWithdraw)
        {
            var certificate = new X509Certificate2(cert);

            builder.AppendLine();
            builder.AppendFormat(isWithdraw ?"\r\nРеквизиты отзываемого Сертификата:" :"\r\nРеквизиты регистрируемого Сертификата:");
            builder.AppendFormat("\r\nНомер: {0}", certificate.GetSerialNumberString());
            builder.AppendFormat("\r\nИздатель: {0}", certificate.IssuerName.CommonName());
            // A revoked certificate is identified by serial number and issuer alone, so owner,
            // dates, algorithm and key are left out.
            if (isWithdraw)
                return;
            builder.AppendFormat("\r\nВладелец: {0}", certificate.SubjectName.CommonName());
            // Validity dates are converted to UTC before formatting, while the sign time in the
            // header is formatted without conversion.
            builder.AppendFormat("\r\nДата начала действия: {0}", certificate.NotBefore.ToUniversalTime().ToString(_dateTimeFormat__));
            builder.AppendFormat("\r\nДата окончания действия: {0}", certificate.NotAfter.ToUniversalTime().ToString(_dateTimeFormat__));
            builder.AppendFormat("\r\nКриптографический метод: {0}", certificate.AlgorithmFriendlyName());
            builder.AppendFormat("\r\nПубличный ключ: {0}", certificate.GetPublicKeyString());
        }
    }
}
