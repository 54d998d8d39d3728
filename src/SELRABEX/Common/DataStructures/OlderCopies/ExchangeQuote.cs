using SELRABEX.Common.Helpers;
using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Cached quote for one instrument; CacheLock guards its fields, and callers reading or packing
    /// it take the same lock.
    /// </summary>
    public class ExchangeQuote : FinInfoEntity
    {
        public readonly object CacheLock = new object();

        public ExchangeQuote()
        {
            // A new quote starts empty with DELETE flags, i.e. as having no data yet.
            Initialize(0);
        }

        /// <summary>
        /// Это метод обновления полей курса. Вызывается либо для частичного
        /// обновления полей (в данном случае можно фильтровать обновления по
        /// порядковому номеру - LastUpdate, а можно грохнуть всю котировку), либо 
        /// для полного ее сброса. Желательно вызывать с заблокированным члена CacheLock
        /// </summary>
        /// <param name="finInfoEntity">информация об обновлении FinInfo</param>
        public void Update(FinInfoEntity finInfoEntity)
        {
            lock (CacheLock)
            {
                // IdFI 0 is a group-wide update; non-insert group updates apply only to quotes
                // that pass GroupCheck.
                if (finInfoEntity.IdFI == 0) // обновляем информацию о группе
                {
                    if (finInfoEntity.Flags != InitFlagType.INSERT
                        && !IdentifiableEntity.GroupCheck(this, finInfoEntity))
                        return;
                }
                else // обновляем по конкретному инструменту
                {
                    // Gate and board are set only from the first packet that carries them and are
                    // not overwritten later.
                    if (IdGate == Gate.NONE)
                        IdGate = finInfoEntity.IdGate;
                    if (IdBoard == MarketBoardType.NONE)
                        IdBoard = finInfoEntity.IdBoard;
                }
                if (finInfoEntity.Flags == InitFlagType.DELETE)
                { // для удаления обмен софтом/сервер всегда шлет полную инфу
                    // Both directions: the quote takes the packet's masked fields, then the packet
                    // takes the quote's, leaving both alike before marking it deleted.
                    CopyWithMask(finInfoEntity);
                    finInfoEntity.CopyWithMask(this);
                    Flags = InitFlagType.DELETE;
                }
                else if (finInfoEntity.Flags == InitFlagType.UPDATE)
                {
                    // UPDATE changes only the trade period status, and only when its mask bit is
                    // set.
                    if (finInfoEntity.IdTradePeriodStatusMask)
                        IdTradePeriodStatusWithMask = finInfoEntity.IdTradePeriodStatus;
                }
                else
                {
                    // Saved before the copy so the previous last price survives the overwrite.
                    PreviousLast = Last;
                    CopyWithMask(finInfoEntity);
                }
                LastUpdateFlag = finInfoEntity.Flags;
            }
        }

        /// <summary>
        /// Resets identity, gate, board and revision and marks the quote as DELETE.
        /// </summary>
        private void Initialize(Int32 idFi)
        {
            IdFiWithMask = idFi;
            IdGateWithMask = Gate.NONE;
            IdBoardWithMask = MarketBoardType.NONE;
            RevisionWithMask = 0;
            FlagsWithMask = InitFlagType.DELETE;
        }
    }
}
