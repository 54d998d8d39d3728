/*
 * Holds one market-profile candle: volume accumulated per price level in a dictionary, plus
 * running open, close, high, low, last price, total volume and the levels with the largest and
 * smallest volume. Single price and volume updates go through Add, whole candles are merged by the
 * AddDataPoint overloads, and Remake and the grouping overload move prices into coarser levels
 * through that same Add path. Serialize and Deserialize share one binary layout, and Deserialize
 * rebuilds the derived extremes from the levels it reads. The nested helper exposes the same
 * dictionary as an IList view, so writes through either side change the one shared store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	public sealed class MpvDataPointEntity : DataPoint, ICandlePoint
	{
		/// <summary>
		/// Maps a price level, after any grouping, to its accumulated volume; it is internal so the
		/// nested list helper can read and write it directly.
		/// </summary>
		internal Dictionary<double, Int64> _volumes;
		/// <summary>
		/// Created on the first read of Volumes and then reused, so every caller gets the same view
		/// over _volumes.
		/// </summary>
		private MpvListForPriceHelper _addHelper;

		/// <summary>
		/// цена последнего тика в пределах этой свечи
		/// </summary>
		public double LastPrice;

		/// <summary>
		/// цена с минимальным объемом
		/// </summary>
		public double PriceWithMinVolume;

		/// <summary>
		/// максимальный объем
		/// </summary>
		public Int64 MaxVolume;

		/// <summary>
		/// цена с максимальным объемом
		/// </summary>
		public double PriceWithMaxVolume;

        /// <summary>
        /// коридор относительно вершины
        /// </summary>
        public double VAL;

        /// <summary>
        /// коридор относительно основания
        /// </summary>
        public double VAH;

        /// <summary>
        /// CAV. CAPInCurrent
        /// Central Area Volume
        /// среднее количество контрактов на один уровень цены текущей даты
        /// </summary>
        public double CAV;

        /// <summary>
        /// все объемы, расссортированные по уровням цены
        /// </summary>
        public Dictionary<double, Int64> AllVolumes
		{
			get { return _volumes; }
		}

		public IList<VolumeForPrice> Volumes
		{
			get
			{
				if (_addHelper == null)
				{
					_addHelper = new MpvListForPriceHelper(this);
				}
				return _addHelper;
			}
			set
			{
				// A null list is ignored and keeps the current levels; otherwise the dictionary is
				// replaced, and ToDictionary throws if two items share a price.
				if (value != null)
					_volumes = value.ToDictionary(o => o.Price, o => o.Volume);
			}
		}

		public double OpenPrice { get; set; }

		public double ClosePrice { get; set; }

		/// <summary>
		/// фиксируем минимальную цену
		/// </summary>
		private double _lowPrice = Double.MaxValue;

		/// <summary>
		/// фиксируем максимальную цену
		/// </summary>
		private double _highPrice = Double.MinValue;

		public double LowPrice
		{
			get { return _lowPrice; }
			set { _lowPrice = value; }
		}

		public double HighPrice
		{
			get { return _highPrice; }
			set { _highPrice = value; }
		}

		/// <summary>
		/// минимальный объем
		/// </summary>
		public Int64 MinVolume = Int64.MaxValue;

		public double AverageVolumePrice
		{
			get { return GetAverageVolumePrice(); }
		}

		/// <summary>
		/// группировка
		/// </summary>
		public int GroupSize = 1;

		public Int64 TotalVolume { get; set; }

		/// <summary>
		/// Возвращает среднюю цену
		/// </summary>
		/// <returns></returns>
		private double GetAverageVolumePrice()
		{
			// Volume-weighted mean of the level prices, for example levels {10: 2, 20: 1} give (20
			// + 20) / 3 = 13.33; with no levels, or a weighted sum of zero, it returns
			// Double.MinValue.
			double denominator = 0;
			double averageVolumePrice = Double.MinValue;
			Int64 counter = 0;
			foreach (var volume in _volumes)
			{
				denominator += volume.Key * volume.Value;
				counter += volume.Value;
			}
			if (counter != 0 && denominator != 0)
			{
				averageVolumePrice = denominator / counter;
			}

			return averageVolumePrice;
		}

		public MpvDataPointEntity()
			: base()
		{
			_volumes = new Dictionary<double, Int64>();
		}
		public MpvDataPointEntity(DateTime time)
			: this()
		{
			DateTime = time;
			FirstTime = time;
			LastTime = time;
		}

		public MpvDataPointEntity(MpvDataPointEntity point)
			: this()
		{
			DateTime = point.DateTime;
			// Copies each level into a new dictionary, so later changes to the source's levels do
			// not show up in this copy.
			_volumes = new Dictionary<double, Int64>();
			foreach (var volume in point._volumes)
			{
				VolumesAdd(volume.Key, volume.Value);
			}
			TotalVolume += point.TotalVolume;
			MaxVolume = point.MaxVolume;
			PriceWithMaxVolume = point.PriceWithMaxVolume;
			MinVolume = point.MinVolume;
			PriceWithMinVolume = point.PriceWithMinVolume;
			LowPrice = point.LowPrice;
			HighPrice = point.HighPrice;
			LastPrice = point.LastPrice;
			identity = point.Identity;
			OpenPrice = point.OpenPrice;
			ClosePrice = point.ClosePrice;
		    FirstTime = point.FirstTime;
		    LastTime = point.LastTime;
		}

		public void Init(DateTime time, Int64 id, double price, Int64 vol, Int64 oi = 0, Int64 volAsk = 0)
		{
			DateTime = time;
			// Uses Dictionary.Add, which throws if this price is already a level, so Init is meant
			// for a candle that has no levels yet.
			VolumesAdd(price, vol);
			if (vol > MaxVolume)
			{
				MaxVolume = (Int64)vol;
				PriceWithMaxVolume = price;
			}

			if (vol < MinVolume)
			{
				MinVolume = (Int64)vol;
				PriceWithMinVolume = price;
			}
			TotalVolume += vol;
			identity = id;
			LastPrice = price;
			LowPrice = price;
			HighPrice = price;
			OpenPrice = price;
			ClosePrice = price;
		    FirstTime = time;
		    LastTime = time;
		}

		public override DataPoint Copy()
		{
			return new MpvDataPointEntity(this);
		}

		private void VolumesAdd(double price, Int64 volume)
		{
			_volumes.Add(price, volume);
		}

		public void Add(double price, Int64 volume, double realPrice, bool editOpenClose = true)
		{
			LastPrice = price;
			LowPrice = Math.Min(realPrice, LowPrice);
			HighPrice = Math.Max(realPrice, HighPrice);
			Int64 vol;
			// An existing level accumulates, for example level 100 holding 5 plus Add(100, 3)
			// gives 8; MaxVolume and MinVolume are then compared against that running total, not
			// against the added amount.
			if (_volumes.TryGetValue(price, out vol))
			{
				vol += volume;
				_volumes[price] = vol;
			}
			else
			{
				vol = volume;
				VolumesAdd(price, volume);
			}
			TotalVolume += volume;

			if (vol > MaxVolume)
			{
				MaxVolume = vol;
				PriceWithMaxVolume = price;
			}

			if (vol < MinVolume)
			{
				MinVolume = vol;
				PriceWithMinVolume = price;
			}
			if (editOpenClose)
			{
				// OpenPrice of zero is treated as "not yet set", so only the first Add with
				// editOpenClose true fixes the open, while every such Add moves the close.
				if (OpenPrice == 0)
				{
					OpenPrice = price;
				}
				ClosePrice = price;
			}
		}

		/// <summary>
		/// добавить свечу в текущую
		/// </summary>
		/// <param name="point">свеча, которую мы добавляем</param>
		/// <param name="where">куда добавляем (вперед или назад по времени)</param>
		public override void AddDataPoint(DataPoint point, TimeDirection where)
		{
			MpvDataPointEntity pointEntity = point as MpvDataPointEntity;

			if (pointEntity == null)
				return;
			// Levels are merged with editOpenClose false so per-level order cannot disturb open
			// and close, which are set from the whole candle below; a point that is not this type
			// is ignored.
			foreach (var volume in pointEntity.AllVolumes)
			{
				Add(volume.Key, volume.Value, volume.Key, false);
			}
			if (where == TimeDirection.Forward)
			{
				LastPrice = pointEntity.LastPrice;
			}
			LowPrice = Math.Min(pointEntity.LowPrice, LowPrice);
			HighPrice = Math.Max(pointEntity.HighPrice, HighPrice);
			// Merging an earlier candle (Backward) takes its open, and merging a later one
			// (Forward) takes its close and last price; an unset zero open or close is filled in
			// whichever way.
			if (OpenPrice == 0 || where == TimeDirection.Backward)
			{
				OpenPrice = pointEntity.OpenPrice;
			}
			if (ClosePrice == 0 || where == TimeDirection.Forward)
			{
				ClosePrice = pointEntity.ClosePrice;
			}
		    FirstTime = FirstTime > point.FirstTime ? point.FirstTime : FirstTime;
		    LastTime = LastTime < point.LastTime ? point.LastTime : LastTime;
		}

		public static double RoundPrice(double price, int grouping, double step)
		{
			// Truncates to a multiple of step times grouping, for example price 12.37, grouping 5,
			// step 0.1 gives (int)(12.37 / 0.5) = 24, and 24 × 0.5 = 12.0; the cast truncates
			// toward zero, and a grouping of 1 or less returns the price unchanged.
			if (grouping > 1)
			{
				int grop = (int) (price/(step*grouping));
				return grop*step*grouping;
			}
			return price;
		}

		public void AddDataPoint(DataPoint point, int where, int grouping, double step, double factor)
		{
			// The direct cast throws InvalidCastException for any other point type, unlike the
			// TimeDirection overload, which returns silently.
			MpvDataPointEntity pointEntity = (MpvDataPointEntity)point;
			foreach (var volume in pointEntity.AllVolumes)
			{
				// The price is scaled first and then grouped; the scaled price is passed as the
				// real price for LowPrice and HighPrice.
				var roundPrice = RoundPrice(volume.Key * factor, grouping, step);

				Add(roundPrice, volume.Value, volume.Key * factor, false);
			}
			// A positive where takes the merged candle's last price; ClosePrice is overwritten on
			// every call, and OpenPrice only while it is still zero.
			if (where > 0)
			{
				LastPrice = RoundPrice(pointEntity.LastPrice * factor, grouping, step);
			}
			// The extremes are grouped again after the min and max, so they sit on the same level
			// grid as the prices from RoundPrice.
			LowPrice = RoundPrice(Math.Min(pointEntity.LowPrice * factor, LowPrice), grouping, step);
			HighPrice = RoundPrice(Math.Max(pointEntity.HighPrice * factor, HighPrice), grouping, step);
			if (OpenPrice == 0)
			{
				OpenPrice = RoundPrice(pointEntity.OpenPrice * factor, grouping, step);
			}
			ClosePrice = RoundPrice(pointEntity.ClosePrice * factor, grouping, step);
		    FirstTime = FirstTime > point.FirstTime ? point.FirstTime : FirstTime;
		    LastTime = LastTime < point.LastTime ? point.LastTime : LastTime;
		}


		#region Реализация IEntity*
		public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
		{
			// FirstTime and LastTime are not on the wire, so both are reset to DateTime.
			// MaxVolume, MinVolume, LowPrice and HighPrice are rebuilt from the levels read.
			DateTime = reader.ReadDateTime();
			FirstTime = DateTime;
			LastTime = DateTime;
			OpenPrice = reader.ReadDouble();
			ClosePrice = reader.ReadDouble();

			if (!reader.ReadBoolean())
				return;

			// The level count is an unsigned 16-bit value, matching the ushort cast in Serialize.
			var count = reader.ReadUInt16();
			for (int i = 0; i < count; i++)
			{
				var price = reader.ReadDouble();
				var volume = reader.ReadInt64();
				// Each level carries a third 8-byte field that Serialize always writes as zero; it
				// is read here only to advance the stream.
				reader.ReadInt64();
				// Deserialize assumes an empty candle, because a price already present would make
				// Dictionary.Add throw.
				VolumesAdd(price, volume);
				TotalVolume += volume;
				LowPrice = Math.Min(price, LowPrice);
				HighPrice = Math.Max(price, HighPrice);
				if (volume > MaxVolume)
				{
					MaxVolume = volume;
					PriceWithMaxVolume = price;
				}
				if (volume < MinVolume)
				{
					MinVolume = volume;
					PriceWithMinVolume = price;
				}
			}
		}

		public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
		{
			writer.Write(DateTime);
			writer.Write(OpenPrice);
			writer.Write(ClosePrice);
			// Writes false and nothing more when there are no levels, which is what makes
			// Deserialize return right after the flag.
			if (_volumes == null || _volumes.Count == 0)
			{
				writer.Write(false);
				return;
			}
			writer.Write(true);
			writer.Write((ushort)_volumes.Count);
			foreach (var kvp in _volumes)
			{
				writer.Write(kvp.Key);
				writer.Write(kvp.Value);
                UInt64 i = 0; //сделано, чтобы совместить с MpvDataPoint из Serializer
				writer.Write(i);
			}
		}
		#endregion

		protected override long GetHash()
		{
			// Sums the level volumes instead of reading TotalVolume, so the result depends only on
			// the dictionary.
			return _volumes.Sum(x => x.Value);
		}

		public MpvDataPointEntity Remake(int group, double step)
		{
			// MaxVolume is reset to 0 so the first regrouped level becomes the maximum, while
			// MinVolume keeps its Int64.MaxValue start from the constructor.
			var result = new MpvDataPointEntity(DateTime) { Identity = identity, MaxVolume = 0, PriceWithMaxVolume = 0, TotalVolume = 0 };
			foreach (var volume in _volumes)
			{
				// Same truncation as RoundPrice but with no grouping > 1 check; group 2 and step
				// 0.5 send 101.7 to (int)(101.7 / 1.0) = 101, then 101.0, and prices in one bucket
				// add up through Add.
				var grop = (int)(volume.Key / (step * group));
				var pr = step * group * grop;
				// Low and high follow the ungrouped source price; open and close set here are
				// overwritten just below with the source candle's values.
				result.Add(pr, volume.Value, volume.Key, true);
			}
			result.LastPrice = LastPrice;
			result.GroupSize = group;
			result.OpenPrice = OpenPrice;
			result.ClosePrice = ClosePrice;
			return result;
		}

		protected override bool GetIsEmpty()
		{
			return _volumes == null || _volumes.Count <= 0;
		}

		/// <summary>
		/// текстовая форма свечи
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}|{1}|{2}|{3}", DateTime, OpenPrice, ClosePrice, _volumes.Count);
		}

		public static bool operator ==(MpvDataPointEntity value1, MpvDataPointEntity value2)
		{
			if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
			{
				return ReferenceEquals(value1, null) && ReferenceEquals(value2, null);
			}
			else
			{
				// Compares only these six scalars, so two candles with different per-level volumes
				// but equal totals and extremes compare equal.
				return value1.DateTime == value2.DateTime &&
				       value1.OpenPrice == value2.OpenPrice &&
				       value1.ClosePrice == value2.ClosePrice &&
				       value1.MinVolume == value2.MinVolume &&
				       value1.MaxVolume == value2.MaxVolume &&
				       value1.TotalVolume == value2.TotalVolume;

			}
		}

		public static bool operator !=(MpvDataPointEntity value1, MpvDataPointEntity value2)
		{
			if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
			{

				return !ReferenceEquals(value1, null) || !ReferenceEquals(value2, null);
			}
			else
			{
				return
				value1.DateTime != value2.DateTime ||
				       value1.OpenPrice != value2.OpenPrice ||
				       value1.ClosePrice != value2.ClosePrice ||
				       value1.MinVolume != value2.MinVolume ||
				       value1.MaxVolume != value2.MaxVolume ||
				       value1.TotalVolume != value2.TotalVolume;

			}
		}

		public void Clear()
		{
			// Only the levels are removed; totals, extremes, open, close and last price keep their
			// values.
			this._volumes.Clear();
		}

		public override double this[string index]
		{
			get { return GetValueByName(index); }
		}

		private double GetValueByName(string index)
		{
			var res = double.NaN;
			// Names are matched case-insensitively through ToLower; an unknown name returns NaN
			// instead of throwing, and "vpoc" returns the largest level volume as a double.
			switch (index.ToLower())
			{
				case "open":
					res = OpenPrice;
					break;
				case "high":
					res = HighPrice;
					break;
				case "low":
					res = LowPrice;
					break;
				case "close":
					res = ClosePrice;
					break;
				case "poc":
					res = PriceWithMaxVolume;
					break;
				case "vpoc":
					res = MaxVolume;
					break;
                case "cav":
                    res = CAV;
                    break;
                case "val":
                    res = VAL;
                    break;
                case "vah":
                    res = VAH;
                    break;
			}
			return res;
		}

        public override double AsValue
		{
			get { return ClosePrice; }
		}

		public override DateTime Time
		{
			get { return DateTime; }
			// Moves all three timestamps together, so a candle given a new time also resets the
			// range that AddDataPoint widens.
			set { DateTime = FirstTime = LastTime = value; }
		}



		public double GetOpen()
		{
			return OpenPrice;
		}

		public double GetHigh()
		{
			return HighPrice;
		}

		public double GetLow()
		{
			return LowPrice;
		}

		public double GetClose()
		{
			return ClosePrice;
		}

		public long GetVolume()
		{
			// Recomputed from the levels on each call instead of read from TotalVolume.
			return _volumes.Sum(x => x.Value);
		}

		public double GetBidAskVolume()
		{
			return 0;
		}

		public double GetOpenInterest()
		{
			return 0;
		}

		public void Add(double price, Int64 vol, Int64 oi, Int64 vol_ask)
		{
			// Open interest and ask volume are ignored, and the price serves as both the level key
			// and the real price for low and high.
			Add(price, vol, price, true);
		}

		public ITickUpdate LastUpdate { get; set; }

		public void Add(ICandlePoint point)
		{
			AddDataPoint(point as DataPoint, TimeDirection.Forward);
		}

		/// <summary>
		/// размер в байтах
		/// </summary>
		/// <returns></returns>
		public int GetMemorySize()
		{
			// Estimate in bytes: 8 for the reference, 8 each for open and close, 1 for the flag
			// and 2 for the count, plus 24 per level, so 3 levels give 8 + 8 + 8 + 1 + 2 + 72 =
			// 99.
			return 8 +						//ref
					Marshal.SizeOf(OpenPrice) +
					Marshal.SizeOf(ClosePrice) +
					1 +						//bool
					2 +
					_volumes.Sum(x =>
					{
						return Marshal.SizeOf(x.Key) +
								Marshal.SizeOf(x.Value) +
								8;
					});
		}

		/// <summary>
		/// Обеспечивает поддержку List&lt;VolumeForPrice&gt;
		/// </summary>
		internal class MpvListForPriceHelper : IList<VolumeForPrice>
		{
			private readonly MpvDataPointEntity _owner;

			private List<VolumeForPrice> _internalList;

			public MpvListForPriceHelper(MpvDataPointEntity owner)
			{
				_owner = owner;
			}


			public void Add(VolumeForPrice item)
			{
				// Writes into the owner's dictionary, which throws on a duplicate price, and keeps
				// a cached list in step if the indexer has already built one.
				_owner._volumes.Add(item.Price, item.Volume);
				if (_internalList != null)
				{
					_internalList.Add(item);
				}
			}

			public int IndexOf(VolumeForPrice item)
			{
				throw new NotImplementedException();
			}

			public void Insert(int index, VolumeForPrice item)
			{
				throw new NotImplementedException();
			}

			public void RemoveAt(int index)
			{
				throw new NotImplementedException();
			}

			public VolumeForPrice this[int index]
			{
				get
				{
					// The list is rebuilt from the dictionary whenever the index is below the
					// owner's level count, so reads see fresh data. An index at or past that
					// count throws.
					if (_internalList == null || index < _owner._volumes.Count)
					{
						_internalList  = _owner._volumes.Select(v => new VolumeForPrice() { Price = v.Key, Volume =  v.Value}).ToList();
					}
					return _internalList[index];
				}
				// Levels can only be added or cleared through this view; updating a level in
				// place, removing one or inserting by index throws NotImplementedException.
				set { throw new NotImplementedException(); }
			}

			public void Clear()
			{
				if (_internalList != null) 
				{
					_internalList.Clear();
				}
				if (_owner != null) 
				{
					_owner._volumes.Clear();
				}
			}

			public bool Contains(VolumeForPrice item)
			{
				throw new NotImplementedException();
			}

			public void CopyTo(VolumeForPrice[] array, int arrayIndex)
			{
				throw new NotImplementedException();
			}

			public int Count
			{
				// Read live from the owner, so it reflects levels added through either the entity
				// or this view.
				get { return _owner._volumes.Count; }
			}

			public bool IsReadOnly
			{
				get { throw new NotImplementedException(); }
			}

			public bool Remove(VolumeForPrice item)
			{
				throw new NotImplementedException();
			}

			public IEnumerator<VolumeForPrice> GetEnumerator()
			{
				// Enumerates a snapshot of the owner's levels taken when enumeration starts.
				return _owner._volumes.Select(v => new VolumeForPrice() { Price = v.Key, Volume = v.Value }).ToList().GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
	}
}
