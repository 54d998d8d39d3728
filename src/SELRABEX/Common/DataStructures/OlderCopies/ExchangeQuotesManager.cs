/*
 * Keeps one ExchangeQuote per financial instrument and handles queued packets. UPDATE packets go
 * to Update, which either passes a group change to every stored quote or updates the single quote
 * that Get returns. INIT packets are answered with the stored quote or a placeholder, and
 * GetInitById packs the same choice into bytes. A quote's CacheLock is held while it is copied
 * into, flagged, or handed to SendInitEntityDelegate or Packer, so these steps cannot interleave
 * with ExchangeQuote.Update, which takes the same lock.
 */
using System;
using System.Collections.Concurrent;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class ExchangeQuotesManager<T, TPacket> : BaseInitManager<T, TPacket>, IFinInfoManager
        where T : ExchangeQuote, new()
        where TPacket : PacketItem, new()
    {
        #region Private Properties and Methods

        /// <summary>
        /// Holds one FinInfoEntity per PacketOperationQueue.DataOutCount slot and is built by both
        /// constructors.
        /// </summary>
        private FinInfoEntity[] _finInfoCache;
        private void InitializeFinInfoCache()
        {
            _finInfoCache = new FinInfoEntity[PacketOperationQueue.DataOutCount];

            // Fills every slot so that no element is null; a DataOutCount of 0 leaves an empty
            // array.
            for (int i = 0; i < PacketOperationQueue.DataOutCount; i++)
            {
                _finInfoCache[i] = new FinInfoEntity();
            }
        }

        #endregion Private Properties and Methods

        #region Public Properties and Methods

        #region IFinInfoManager members

        /// <summary>
        /// IdFI 0 marks a group-wide packet. DELETE clears the group through GroupClear, and any
        /// other flag goes to every stored quote, whose own Update filters it with GroupCheck; the
        /// packet itself is then returned. A nonzero IdFI updates the single quote from Get and
        /// returns that quote.
        /// </summary>
        protected FinInfoEntity Update(FinInfoEntity finInfoEntity)
        {
            if (finInfoEntity.IdFI == 0)
            {
                if (finInfoEntity.Flags == InitFlagType.DELETE)
                    GroupClear(finInfoEntity);
                else
                    foreach (var pair in this)
                        pair.Value.Update(finInfoEntity);
            }
            else
            {
                var info = (ExchangeQuote)Get(finInfoEntity);
                info.Update(finInfoEntity);
                return info;
            }
            return finInfoEntity;
        }

        #endregion IFinInfoManager members

        /// <summary>
        /// Обновляет поля котировки, заданные маской, и возвращает ее.
        /// </summary>
        /// <param name="finInfo">Структура, содержащая информацию об обновлении котировки</param>
        /// <returns>Измененная или созданная котировка</returns>
        public T UpdateWithMask(FinInfoEntity finInfo)
        {
            // The lock covers both the masked copy and the flag change. The quote is left with
            // Flags DELETE, as a freshly constructed ExchangeQuote is.
            var info = Get(finInfo);
            lock (info.CacheLock)
            {
                info.CopyWithMask(finInfo);
                info.FlagsWithMask = InitFlagType.DELETE;
            }
            return info;
        }

        /// <summary>
        /// Основной метод, использующийся в очереди наших пакетов.
        /// Если параметр Operation item а равен PacketOperation.DELETE,
        /// то это означает невозможность целенаправленного удаления
        /// элемента кэша и вызывает генерацию исключения
        /// </summary>
        /// <param name="item">
        /// Элемент кэша.</param>
        /// <returns>Результат выполнения операции обработки элемента очереди</returns>
        public override QueueOperationResult PacketOperationHandler(TPacket item)
        {
            // Every path that does not throw returns SUCCESS, an unknown operation included.
            switch (item.Operation)
            {
                case PacketOperation.UPDATE:
                    Update((FinInfoEntity)item.Entity);
                    break;
                case PacketOperation.DELETE:
                    // Single quotes cannot be removed through the queue; a group is cleared by an
                    // UPDATE packet with IdFI 0 and Flags DELETE.
                    throw new NotSupportedException();
                case PacketOperation.INIT:
                    // Placeholder that carries only the requested id. It is sent flagged DELETE
                    // when IdFI is 0 or when the indexer returns null.
                    var info = new T { IdFiWithMask = item.IdFI };
                    T storage = null;
                    bool deleted = false;
                    if (item.IdFI == 0)
                        deleted = true;
                    else
                    {
                        storage = this[item.IdFI];
                        if(storage == null)
                            deleted = true;
                    }
                    if (deleted)
                    {
                        info.FlagsWithMask = InitFlagType.DELETE;
                        SendInitEntityDelegate(item, info);
                    }
                    else
                    {
                        // The stored quote is flagged DELETE and sent under its lock, and it keeps
                        // that flag afterwards.
                        lock (storage.CacheLock)
                        {
                            storage.FlagsWithMask = InitFlagType.DELETE;
                            SendInitEntityDelegate(item, storage);    
                        }
                    }
                    
                    break;
                default:
                    // Unknown operations are reported to the queue's handler under the queue's
                    // name rather than thrown.
                    PacketOperationQueue.ExceptionHandler("Unknown operation", null,
                                                          PacketOperationQueue.Name);
                    break;
            }
            return QueueOperationResult.SUCCESS;
        }

        /// <summary>
        /// Names the queue "QuotesInquiry" and registers SendInitEntity through Initialize before
        /// building the cache.
        /// </summary>
        public ExchangeQuotesManager(ExceptionHandlerDelegate handlerDelegate)
            : base("QuotesInquiry", handlerDelegate)
        {
            Initialize(SendInitEntity);
            InitializeFinInfoCache();
        }

        /// <summary>
        /// The queue name is name with i appended, so "Quotes" and 2 give "Quotes2". Initialize is
        /// not called here.
        /// </summary>
        protected ExchangeQuotesManager(string name, int i, ExceptionHandlerDelegate handlerDelegate)
            : base(name + i, handlerDelegate)
        {
            InitializeFinInfoCache();
        }

        /// <summary>
        /// Это тот же самый GetInitById, только с фейковой блокировкой
        /// последнего курса. Применять, например, при пересылке котировок
        /// на клиента, когда эти котировки никак нельзя модифицировать.
        /// </summary>
        /// <param name="idFi">Идентификатор финансового инструмента</param>
        /// <returns>Массив, содержащий котировку</returns>
        public byte[] GetInitById(Int32 idFi)
        {
            // Makes the same choice as the INIT branch, but the result is packed with
            // Packer.CreatePacket instead of being sent. The stored quote is packed inside its
            // lock and stays flagged DELETE.
            var info = new T { IdFiWithMask = idFi };
            T storage = null;
            bool deleted = false;
            if (idFi == 0)
                deleted = true;
            else
            {
                storage = this[idFi];
                if(storage == null)
                    deleted = true;
            }
            if (deleted)
            {
                info.FlagsWithMask = InitFlagType.DELETE;
                return Packer.CreatePacket(info);
            }
            else
                lock (storage.CacheLock)
                {
                    storage.FlagsWithMask = InitFlagType.DELETE;
                    return Packer.CreatePacket(storage);
                }
        }

        #endregion Public Properties and Methods
    }
}
