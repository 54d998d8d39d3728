/*
 * Keeps exchange quotes per instrument and serves them to packet-queue requests. An update with a
 * non-zero IdFI changes only that instrument. One with IdFI 0 is a group message: an Init flag
 * clears the group, and any other flag is applied to every stored quote. Requests and GetInitById
 * answer with the stored quote marked Init, read under its CacheLock, or with an empty Init quote
 * that has only the id set.
 */
using System;
using SELRABEX.Common.Helpers;


namespace SELRABEX.Common.DataStructures
{
	public class ExchangeQuotesManager<T, TPacket> : BaseInitManager<T, TPacket>, IFinInfoManager
		where T : ExchangeQuote, new()
		where TPacket : PacketItem, new()
	{
		FinInfoEntity[] _finInfoCache;

		void InitializeFinInfoCache()
		{
			// One cache entry is allocated for each output of the packet queue.
			_finInfoCache = new FinInfoEntity[PacketOperationQueue.DataOutCount];
			for (int i = 0; i < PacketOperationQueue.DataOutCount; i++)
			{
				_finInfoCache[i] = new FinInfoEntity();
			}
		}

		protected FinInfoEntity Update(FinInfoEntity finInfoEntity)
		{
			// IdFI 0 marks a group message, not a single instrument.
			if (finInfoEntity.IdFI == 0)
			{
				if (finInfoEntity.Flags == InitFlagType.Init)
				{
					GroupClear(finInfoEntity);
				}
				else
				{
					foreach (var fi in this)
					{
						((ExchangeQuote)fi.Value).Update(finInfoEntity);
					}
				}
			}
			else
			{
				// A single-instrument update returns the stored quote after applying it; a group
				// update returns the incoming entity.
				ExchangeQuote fi = Get(finInfoEntity);
				fi.Update(finInfoEntity);
				return fi;
			}
			return finInfoEntity;
		}

		/// <summary>
		/// Обновляет информацию об инструменте только в полях, указанных в маске
		/// </summary>
		public T UpdateWithMask(FinInfoEntity finInfo)
		{
			T instrument = Get(finInfo);
			// The lock keeps readers from packing a quote that is only half copied.
			lock (instrument.CacheLock)
			{
				instrument.CopyWithMask(finInfo);
				instrument.FlagsWithMask = InitFlagType.Init;
			}
			return instrument;
		}

		public override QueueOperationResult PacketOperationHandler(TPacket item)
		{
			switch (item.Operation)
			{
				case PacketOperation.Update:
					Update((FinInfoEntity)item.Entity);
					break;
				case PacketOperation.Create:
					// Quotes are never created through the queue, so this case throws instead of
					// returning Processed.
					throw new NotSupportedException();
				case PacketOperation.Request:
					T fi = new T { IdFiWithMask = item.IdFI};
					// An unknown or zero id still gets an answer: a new T that carries only the id
					// and the Init flag.
					if (item.IdFI == 0 || this[item.IdFI] == null)
					{
						fi.FlagsWithMask = InitFlagType.Init;
						SendInitEntityDelegate(item, fi);
					}
					else
					{
						T instrument = this[item.IdFI];
						lock (instrument.CacheLock)
						{
							instrument.FlagsWithMask = InitFlagType.Init;
							SendInitEntityDelegate(item, instrument);
						}
					}
					break;
				default:
					PacketOperationQueue.ExceptionHandler("Unknown operation", null, PacketOperationQueue.Name);
					break;
			}
			return QueueOperationResult.Processed;
		}

		public ExchangeQuotesManager(ExceptionHandlerDelegate handlerDelegate)
			: base("QuotesInquiry", handlerDelegate)
		{
			// Only the public constructor registers SendInitEntity; the protected one skips it and
			// appends the number to the queue name.
			Initialize(SendInitEntity);
			InitializeFinInfoCache();
		}

		protected ExchangeQuotesManager(string name, int i, ExceptionHandlerDelegate handlerDelegate)
			: base(name + i.ToString(), handlerDelegate)
		{
			InitializeFinInfoCache();
		}


		public new byte[] GetInitById(int idFi)
		{
			T fi = new T { IdFiWithMask = idFi };
			// Same choice as the Request case, but the result is returned as packed bytes.
			if (idFi == 0 || this[idFi] == null)
			{
				fi.FlagsWithMask = InitFlagType.Init;
				return Packer.CreatePacket(fi);
			}

			lock (this[idFi].CacheLock)
			{
				this[idFi].FlagsWithMask = InitFlagType.Init;
				return Packer.CreatePacket(this[idFi]);
			}
		}
	}
}
