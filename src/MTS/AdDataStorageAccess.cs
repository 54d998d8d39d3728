/*
 * Serves as the MTS module's read-only view of the shared data storage, quote manager and
 * connection manager. Each member looks up data on Core.DataStorageShared,
 * DataStorageSharedHelper, QuotesManager or ConnectionManager and reshapes it for the caller.
 * FillSecurity chains several lookups and completes an AdsSecurity only when every one of them
 * succeeds. SubAccountComparer lets GetAccounts drop repeated sub-accounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Helpers;
using TA.Script;

namespace MTS
{
    public class AdDataStorageAccess : IDataStorageAccess
    {
        public List<string> GetAccounts()
        {
            // Entries are first made distinct by IdSubAccount, so when two entries share an id
            // only the first is kept. The rest are ordered by IdAccount, then by code, and only
            // the codes are returned. Different ids with the same code still yield repeated codes.
            return Core.DataStorageShared.SubAccountRazdels.Values.Distinct(new SubAccountComparer()).OrderBy(sar => sar.IdAccount).ThenBy(sar => sar.CodeSubAccount).Select(sar => sar.CodeSubAccount).ToList();
        }

        public int GetIdfiBySecurityCode(string code)
        {
            return Core.DataStorageShared.GetIdFI(code);
        }

        public string GetSecurityCodeByIdfi(int idfi)
        {
            return Core.DataStorageShared.GetSecurityCode(idfi, false, false);
        }

        public string GetCodeSubAccountByIdSubAccount(int idSubAccount)
        {
            return DataStorageSharedHelper.GetCodeBySubAccountId(idSubAccount, true);
        }

        public int GetIdSubAccountByCodeSubAccount(string codeSubAccount)
        {
            return DataStorageSharedHelper.GetSubAccountIdByCode(codeSubAccount);
        }

        public bool FillSecurity(AdsSecurity security)
        {
            // Returns true only when the instrument, its object, its market board and its
            // FinInfoExt entry are all found. Fields set before a failed lookup stay on the
            // security. Any exception is logged and gives false.
            bool securityFilled = false;
            try
            {
                FinInstrumentEntity finInstrument = Core.DataStorageShared.FinInstruments[security.IdFI];
                if (finInstrument != null)
                {
                    security.IdMarketBoard = finInstrument.IdMarketBoard;
                    security.IdObject = finInstrument.IdObject;
                    ObjectEntity mObject = Core.DataStorageShared.GetObjectsByIdObject(finInstrument.IdObject);
                    if (mObject != null)
                    {
                        security.SymbolObject = mObject.SymbolObject;
                        MarketBoardEntity marketBoard;
                        if (Core.DataStorageShared.MarketBoards.TryGetValue(finInstrument.IdMarketBoard, out marketBoard))
                        {
                            security.NameMarketBoard = marketBoard.NameMarketBoard;
                            securityFilled = GetFinInfoExt(security, security.IdFI);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("FillSecurity", ex);
            }
            return securityFilled;
        }

        /// <summary>
        /// Copies the lot size, price step and step cost. It reports false when the storage has no
        /// extended info for idfi.
        /// </summary>
        private bool GetFinInfoExt(AdsSecurity security, int idfi)
        {
            bool securityFilled = false;
            FinInfoExtEntity finInfoExt;
            if (Core.DataStorageShared.FinInfoExt.TryGetValue(idfi, out finInfoExt))
            {
                security.LotSize = finInfoExt.Lot;
                security.PriceStep = finInfoExt.PriceStep;
                security.PriceStepCost = finInfoExt.PriceStepCost;
                securityFilled = true;
            }
            return securityFilled;
        }

        public ExchangeQuoteClient GetQuote(int idFI)
        {
            return QuotesManager.Instance.GetSafeCopy(idFI);
        }

        public FinInfoExtEntity GetFinInfo(int idFI)
        {
            FinInfoExtEntity val;
            if (Core.DataStorageShared.FinInfoExt.TryGetValue(idFI, out val))
            {
                // The caller gets a fresh object with the seven fields copied, not the instance
                // held in storage.
                return new FinInfoExtEntity()
                {
                    Lot = val.Lot,
                    PriceStep = val.PriceStep,
                    PriceStepCost = val.PriceStepCost,
                    UpPrice = val.UpPrice,
                    DownPrice = val.DownPrice,
                    GtBuy = val.GtBuy,
                    GtSell = val.GtSell
                };
            }
            // A missing id yields a default-constructed entity rather than null.
            return new FinInfoExtEntity();
        }

        public DateTime GetServerTime()
        {
            return ConnectionManager.Instance.GetServerTime();
        }

        public Dictionary<FrontEndType, ConnectionStatus> GetConnectionStatuses()
        {
            Dictionary<FrontEndType, ConnectionStatus> statuses = new Dictionary<FrontEndType, ConnectionStatus>();
            // Front ends that are null are skipped. Dictionary.Add needs each FrontEndType to
            // appear only once among the remaining ones.
            foreach (FrontEndConnection frontEnd in ConnectionManager.Instance.FrontEnds.Values)
            {
                if (frontEnd != null)
                    statuses.Add(frontEnd.FrontEndType, frontEnd.Status);
            }
            return statuses;
        }
    }

    /// <summary>
    /// Two entries are equal when they have the same IdSubAccount. The hash is that id, so equal
    /// entries always hash alike.
    /// </summary>
    class SubAccountComparer : IEqualityComparer<SubAccountRazdelEntity>
    {
        public bool Equals(SubAccountRazdelEntity x, SubAccountRazdelEntity y)
        {
            return x.IdSubAccount == y.IdSubAccount;
        }

        public int GetHashCode(SubAccountRazdelEntity obj)
        {
            return obj.IdSubAccount;
        }
    }
}
