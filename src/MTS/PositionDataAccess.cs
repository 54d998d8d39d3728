/*
 * Reads positions, balances, prices and trading status from the shared client data stores.
 * Position lookups take the position manager's lock and pick the first matching record, returning
 * CurrentPosition.Null when none matches. Overloads that take an account code first resolve it to
 * a sub-account id and treat id 0 as not found. The instance fields serve only the parameterless
 * GetPosition.
 */
namespace MTS
{
    using Core;
    using Core.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SELRABEX.Common.DataStructures;
    using TA.Script;
    using Core.Managers;

    public class PositionDataAccess : IPositionDataAccess
    {
        private readonly int _idFI;
        private readonly int _accountId;
        private readonly string _account;

        #region IPositionDataAccess

        /// <summary>
        /// Finds the instrument's board first, then searches the sub-account's positions for the
        /// same instrument and board. The money flag selects on IsCloseEnabled: false picks
        /// positions with it set, and true picks those without it.
        /// </summary>
        public CurrentPosition GetPosition(int idfi, int idSubAccount, bool money = false)
        {
            MarketBoardEntity board = DataStorageShared.GetMarketBoard(idfi);

            CurrentPosition value;
            // The shared positions are read under their lock, and the match is wrapped in a new
            // CurrentPosition before the lock is released.
            lock (PositionManager.Instance.Positions.Locker)
            {
                // This index of the positions is looked up by sub-account id.
                IIndexedEnumerable<int, ClientTradePosition> tPositions = PositionManager.Instance.Positions[2];

                ClientTradePosition tempPosition = null;
                tempPosition = tPositions[idSubAccount].FirstOrDefault(p => p.finInfoExt != null && p.finInfoExt.IdFI == idfi && p.finInfoExt.IdBoard == board.IdMarketBoard && p.IsCloseEnabled == !money);
                value = tempPosition == null ? CurrentPosition.Null : new CurrentPosition(tempPosition);
            }

            return value;
        }

        /// <summary>
        /// Получения позиции по IdITem у выбранного счета
        /// </summary>
        public TA.Script.CurrentPosition GetObjectPosition(IEnumerable<int> idObjects, int idSubAccount, RazdelGroupType razdelGroupType)
        {
            // Holds the sub-account's sections (razdels) that belong to the requested group; a
            // position counts only if its section is in this set.
            ISet<int> razdelsByRazdelGroup = DataStorageShared.SubAccountRazdels.Values.Where(sar => sar.IdSubAccount == idSubAccount && sar.IdRazdelGroup == razdelGroupType).Select(sar => sar.IdRazdel).ToSet();

            TA.Script.CurrentPosition value = null;
            lock (PositionManager.Instance.Positions.Locker)
            {
                ClientTradePosition tempPosition = null;

                // This index is looked up by object id. Objects are tried in the given order, and
                // the first one with a matching position wins.
                IIndexedEnumerable<int, ClientTradePosition> clientTradedPositions = PositionManager.Instance.Positions[1];
                foreach (int idObject in idObjects)
                {
                    tempPosition = clientTradedPositions[idObject].FirstOrDefault(p => p.IdSubAccount == idSubAccount && razdelsByRazdelGroup.Contains(p.IdRazdel));
                    if (tempPosition != null) break;
                }

                value = tempPosition == null ? CurrentPosition.Null : new TA.Script.CurrentPosition(tempPosition);
            }

            return value;
        }

        public TA.Script.CurrentPosition GetPosition(int idSubAccount, RazdelGroupType razdelGroupType, string ticker)
        {
            // Every object with the ticker symbol is a candidate, and with none the result is
            // CurrentPosition.Null. The query is lazy, so it is enumerated once for the count and
            // again in GetObjectPosition.
            var idObjects = DataStorageShared.GetObjects<ObjectEntity>().Where(obj => obj.SymbolObject == ticker).Select(obj => obj.IdObject);
            if (idObjects.Count() == 0) return TA.Script.CurrentPosition.Null;

            var position = GetObjectPosition(idObjects, idSubAccount, razdelGroupType);

            return position;
        }

        public CurrentPosition GetPosition(int idfi, string account, bool money = false)
        {
            int idSubAccount;

            // A code that resolves to id 0 is treated as unknown and yields CurrentPosition.Null.
            if ((idSubAccount = DataStorageSharedHelper.GetSubAccountIdByCode(account)) != 0)
            {
                return GetPosition(idfi, idSubAccount, money);
            }

            return CurrentPosition.Null;
        }

        #endregion IPositionDataAccess

        public PositionDataAccess(int idfi, string account)
        {
            _idFI = idfi;
            _account = account;
        }

        public PositionDataAccess(int idfi, int accountId)
        {
            _idFI = idfi;
            _accountId = accountId;
        }

        public PositionDataAccess()
        {
        }

        /// <summary>
        /// The id set by the int constructor takes precedence; otherwise the account code is
        /// resolved.
        /// </summary>
        public CurrentPosition GetPosition()
        {
            if (_accountId != 0)
            {
                return GetPosition(_idFI, _accountId);
            }

            return GetPosition(_idFI, _account);
        }

        public int GetLotSize(int idfi)
        {
            int lotSize = DataStorageShared.GetLotSize(idfi);
            // A lot size of 0 is reported as 1, so callers that divide by it do not divide by
            // zero.
            if (lotSize == 0) lotSize = 1;
            return lotSize;
        }

        public Double GetPriceStep(int idfi)
        {
            return DataStorageShared.GetPriceStep(idfi);
        }

        public CurrentPrice GetCurrentPrice(int idfi)
        {
            FinInfoExtEntity finExtInfo;
            // The close price starts as PrevLast from the extended info, and the base price as its
            // GtBuy when that is nonzero; both stay 0 when there is no info.
            double closePriceExt = 0;
            double basePriceExt = 0;
            if (DataStorageShared.FinInfoExt.TryGetValue(idfi, out finExtInfo))
            {
                if (finExtInfo != null)
                {
                    closePriceExt = finExtInfo.PrevLast;
                }
                if (finExtInfo != null && finExtInfo.GtBuy != 0)
                {
                    basePriceExt = finExtInfo.GtBuy;
                }
            }

            ExchangeQuoteClient quote = QuotesManager.Instance.GetSafeCopy(idfi);
            // A live quote overrides the close price with its last price, or with its previous
            // last when last is 0: last 0 and previous last 50 give 50.
            if (quote != null)
            {
                closePriceExt = (quote.Last != 0) ? quote.Last : quote.PrevLast;
            }

            return new CurrentPrice(closePriceExt, basePriceExt);
        }

        /// <summary>
        /// Получает текущий торговый статус
        /// </summary>
        public TradePeriodType GetTradeStatus(int idFi)
        {
            var q = QuotesManager.Instance.GetSafeCopy(idFi);

            // Without a quote the instrument is reported as CLOSED.
            if (q == null)
            {
                return TradePeriodType.CLOSED;
            }

            var status = q.IdTradePeriodStatus;
            var extFinInfo = DataStorageShared.FinInfoExt[idFi];
            // When extended info exists, the helper combines the quote status with the stored
            // status; otherwise the quote status is returned unchanged.
            if (extFinInfo != null)
            {
                status = DataStorageSharedHelper.GetIdTradePeriodStatus(q.IdTradePeriodStatus, (TradePeriodType)extFinInfo.IdTradePeriodStatus);
            }

            return status;
        }

        /// <summary>
        /// Получает текущую денежную позицию по счету
        /// </summary>
        public double GetCurrencyPosition(int idSubAccount, RazdelGroupType razdelGroupType)
        {
            // Returns the balance's Money figure, or 0 when there is no balance for the
            // sub-account and group.
            ClientSubAccountBalance balance = PositionManager.Instance.GetSubAccountBalance(idSubAccount, razdelGroupType);

            if (balance != null)
            {
                return balance.Money;
            }

            return 0;
        }

        /// <summary>
        /// Returns the constant 1000000 regardless of account.
        /// </summary>
        public double GetBalance()
        {
            return 1000000;
        }

        public CurrentBalance GetBalance(int idSubAccount, RazdelGroupType razdelGroupType)
        {
            ClientSubAccountBalance balance = PositionManager.Instance.GetSubAccountBalance(idSubAccount, razdelGroupType);

            // No balance for the sub-account and group gives CurrentBalance.Null.
            if (balance == null)
            {
                return CurrentBalance.Null;
            }

            return new CurrentBalance(balance);
        }

        public CurrentBalance GetBalance(string subAccount, RazdelGroupType razdelGroupType)
        {
            int idSubAccount = DataStorageSharedHelper.GetSubAccountIdByCode(subAccount);
            // An unresolved code (id 0) gives CurrentBalance.Null without querying balances.
            if (idSubAccount == 0)
            {
                return CurrentBalance.Null;
            }

            ClientSubAccountBalance balance = PositionManager.Instance.GetSubAccountBalance(idSubAccount, razdelGroupType);

            if (balance == null)
            {
                return CurrentBalance.Null;
            }

            return new CurrentBalance(balance);
        }

        public MarketBoardEntity GetMarketBoard(int idFi)
        {
            return DataStorageShared.GetMarketBoard(idFi);
        }
    }
}
