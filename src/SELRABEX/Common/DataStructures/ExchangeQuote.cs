using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Exchange Quote. Merged fi and finInfoExtEntity.
    /// </summary>
    public class ExchangeQuote : FinInfoEntity
    {
        /// <summary>
        /// This public lock is meant for callers that read or update the quote cache. Update takes
        /// it for the whole merge.
        /// </summary>
        public readonly object CacheLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeQuote"/> class.
        /// </summary>
        public ExchangeQuote()
        {
            // A new quote starts with the Full flag and neutral gate and board, before any update.
            Initialize(0);
        }

        public void Update(FinInfoEntity finInfoEntity)
        {
            lock (CacheLock)
            {
                // An update without IdFI is a group-wide message. If it is not Neutral, it is
                // dropped unless its group matches this quote.
                if (finInfoEntity.IdFI == 0)
                {
                    if ((finInfoEntity.Flags != InitFlagType.Neutral) &&
                        !IdentifiableEntity.GroupCheck(this, finInfoEntity))
                    {
                        // Без выяснения FiGroup или совпадения группы, это сообщение не распространяется
                        return;
                    }
                }
                else
                {
                    // инициализация SGate и SBoard миксующей котировкой
                    if (IdGate == Gate.Neutral)
                    {
                        IdGate = finInfoEntity.IdGate;
                    }
                    if (IdBoard == MarketBoardType.KE_Neutral)
                    {
                        IdBoard = finInfoEntity.IdBoard;
                    }
                }

                // A Full update replaces the snapshot. It first copies the incoming entity into
                // this through its mask, then copies the merged quote back into the entity.
                if (finInfoEntity.Flags == InitFlagType.Full)
                {
                    // Заполняем объекты при первичной инициализации
                    CopyWithMask(finInfoEntity);
                    finInfoEntity.CopyWithMask(this);
                    Flags =  InitFlagType.Full;
                }
                else if (finInfoEntity.Flags == InitFlagType.Customized)
                {
                    // A Customized update changes only the trade period status, and only when its
                    // mask bit is set.
                    if (finInfoEntity.IdTradePeriodStatusMask)
                        IdTradePeriodStatusWithMask = finInfoEntity.IdTradePeriodStatus;
                }
                else
                {
                    // The old Last is kept before the delta is applied, so the previous price is
                    // always one update behind.
                    PreviousLast = Last;
                    CopyWithMask(finInfoEntity);
                }

                // В любом случае запоминаем последний флаг обновления котировок
                LastUpdateFlag = finInfoEntity.Flags;
            }
        }

        /// <summary>
        /// This is called only from the constructor with 0.
        /// </summary>
        private void Initialize(int idFi)
        {
            IdFiWithMask = idFi;
            IdGateWithMask = Gate.Neutral;//по идее должно быть или наиболее ликвидный.
            IdBoardWithMask = MarketBoardType.KE_Neutral;//по идее должно быть или наиболее ликвидный.
            RevisionWithMask = 0;
            FlagsWithMask = InitFlagType.Full;
        }
    }
}
