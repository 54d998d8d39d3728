namespace Core.Helpers
{
    #region Using Directives

    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using SELRABEX.Common.Helpers;
    using SELRABEX.Common.DataStructures;

    #endregion

    /// <summary>
    /// Lookups over DataStorageShared account data; missing entries yield the defaults of an empty
    /// SubAccountRazdelEntity instead of null.
    /// </summary>
    public static class DataStorageSharedHelper
    {
        /// <summary>
        /// Возвращает код суб счета по его айди
        /// </summary>
        public static string GetCodeBySubAccountId(int idSubAccount, bool handleIIAType = true)
        {
            // Index 2 is used as the lookup by sub-account id throughout this class, and index 1
            // as the lookup by code.
            var subAccountRazdel = DataStorageShared.SubAccountRazdels.GetSingle(idSubAccount, 2);
            // With handleIIAType false, or with no matching account, the plain code is returned
            // without the IIA mark.
            if (subAccountRazdel != null && DataStorageShared.ClientAccounts.ContainsKey(subAccountRazdel.IdAccount) && handleIIAType) // При наличии счета нужно проверить признак ИИС
            {
                ClientAccountEntity accountEntity;

                if (DataStorageShared.ClientAccounts.TryGetValue(subAccountRazdel.IdAccount, out accountEntity) && !accountEntity.CheckIfNotIIAAccount())
                {
                    // Looks the entry up again, though subAccountRazdel already holds it.
                    var codeSubAccount = (DataStorageShared.SubAccountRazdels.GetSingle(idSubAccount, 2) ?? new SubAccountRazdelEntity()).CodeSubAccount;
                    return $"{codeSubAccount} (ИИС)";
                }
            }

            return (DataStorageShared.SubAccountRazdels.GetSingle(idSubAccount, 2) ?? new SubAccountRazdelEntity()).CodeSubAccount;
        }

        /// <summary>
        /// Возвращает код счета по его айди
        /// </summary>
        public static string GetCodeByAccountId(int idAccount, bool handleIIAType = true)
        {
            ClientAccountEntity accountEntity;

            if (DataStorageShared.ClientAccounts.TryGetValue(idAccount, out accountEntity) && handleIIAType && !accountEntity.CheckIfNotIIAAccount()) // При наличии счета нужно проверить признак ИИС
            {
                return $"{accountEntity.IdAccount} (ИИС)";
            }

            return $"{idAccount}";
        }

        /// <summary>
        /// Возвращает наименование клиента по айди суб счета
        /// </summary>
        public static string GetNameClientBySubAccountId(int idSubAccount)
        {
            return (DataStorageShared.SubAccountRazdels.GetSingle(idSubAccount, 2) ?? new SubAccountRazdelEntity()).NameClient;
        }

        /// <summary>
        /// Возвращает все записи субсчета
        /// </summary>
        public static IEnumerable<SubAccountRazdelEntity> GetSubAccountRazdels(string code, string rcode)
        {
            return GetSubAccountRazdels(GetSubAccountIdByCode(code), rcode);
        }

        /// <summary>
        /// При обращении к балансовым счетам, таким образом мы обращаемся к исходному счету вместо EFR
        /// </summary>
        public static SubAccountRazdelEntity GetSubAccountRazdelWithEfrCheck(this int idRazdel)
        {
            // For EFR entries the balance entry named by IdRazdelBalance is returned, and it may
            // itself be null.
            var subAccountRazdel = DataStorageShared.SubAccountRazdels.Primary[idRazdel];
            if (subAccountRazdel == null)
            {
                return null;
            }

            if (!subAccountRazdel.IsEfr)
            {
                return subAccountRazdel;
            }

            return DataStorageShared.SubAccountRazdels.Primary[subAccountRazdel.IdRazdelBalance];
        }

        /// <summary>
        /// Возвращает все записи субсчета
        /// </summary>
        public static IEnumerable<SubAccountRazdelEntity> GetSubAccountRazdels(int idSubAccount, string rcode)
        {
            var items = ((IIndexedEnumerable<int, SubAccountRazdelEntity>)DataStorageShared.SubAccountRazdels[3])[idSubAccount];
            // A null or empty rcode returns every entry of the sub-account. The filter is lazy and
            // runs when the result is enumerated.
            return items.Where(r => string.IsNullOrEmpty(rcode) || r.RCode == rcode);
        }

        /// <summary>
        /// Возвращает номер суб счета по его коду
        /// </summary>
        public static int GetSubAccountIdByCode(string code)
        {
            // An unknown code yields the default IdSubAccount of a new entity.
            return (DataStorageShared.SubAccountRazdels.GetSingle(code, 1) ?? new SubAccountRazdelEntity()).IdSubAccount;
        }

        /// <summary>
        /// Возвращает номер счета по его субсчету
        /// </summary>
        /// <param name="idSubAccount">Номер субсчета</param>
        public static int GetAccountIdBySubAccount(this int idSubAccount)
        {
            return (DataStorageShared.SubAccountRazdels.GetSingle(idSubAccount, 2) ?? new SubAccountRazdelEntity()).IdAccount;
        }

        /// <summary>
        /// Приведение статуса с режимом торгов.
        /// </summary>
        /// <param name="quoteInfo">
        /// статус биржи, 
        /// DataStorageShared.Quotes[security.IdSecurity].StatusTPLNew
        /// </param>
        /// <param name="finInfoEx">
        ///  статус инструмента
        ///  DataStorageShared.SecurityHopStatus3[(int)HopStatusDbTypes.StatusSecurity, idFi];
        /// </param>
        /// <returns>
        /// возвращает один из
        /// TradePeriodType.Closed
        /// TradePeriodType.FirstHalf
        /// TradePeriodType.Halted
        /// TradePeriodType.InBetween
        /// TradePeriodType.Opened
        /// TradePeriodType.Test
        /// TradePeriodType.Unknown
        /// </returns>
        public static TradePeriodType GetIdTradePeriodStatus(TradePeriodType quoteInfo, TradePeriodType finInfoEx)
        {
            /*
             * Если инструмент заявлен на остановку, то размещение заявок будет невозможно,
             * независимо от статуса биржи (в том числе независимо от остановки биржи в целом).
             */
            if (finInfoEx == TradePeriodType.Halted)
            {
                return finInfoEx;
            }

            /*
             * Если биржа открыта, то нормализуем статус инструмента: T0, T1, EPS
             * к открытию биржи.
             * Иначе используем статус биржи: T, EOC, T2
             */
            if (finInfoEx == TradePeriodType.Opened)
            {
                // An Opened instrument returns Opened only while the exchange is Opened or in
                // its first half.
                if ((quoteInfo == TradePeriodType.Opened) || (quoteInfo == TradePeriodType.FirstHalf))
                {
                    return finInfoEx;
                }
            }

            return quoteInfo;
        }
    }
}
