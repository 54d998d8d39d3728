using System;
using System.Runtime.InteropServices;
using SELRABEX.Common.Helpers;
using NetProtocol.Managers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// Одна свеча
	/// </summary>
	public sealed class OhlcvDataPointEntity: DataPoint, ICandlePoint
	{
		#region Поля, свойства свечи

		public double Open { get; set; }					//Цена открытия ( Open )
		public double High { get; set; }					//Максимум ( High )
		public double Low { get; set; }						//Минимум ( Low )
		public double Close { get; set; }					//Цена закрытия ( Close )
		public Int64 Volume	{ get; set; }					//Объем торгов ( Volume )
		public Int64 OpenInt { get; set; }					//Открытый интерес ( Open Interest )
        public Int64 VolumeAsk	{ get; set; }				//Объем в поток Ask ( Volume Ask )

        public Int32 TradesCount { get; set; }              // Количество сделок в свече

        /// <summary>
		/// взять конкретное значение потока
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="factor"></param>
		/// <returns></returns>
		public override double GetStream(OhlcStreams stream, double factor)
		{
			// Price streams are scaled by factor; volume and open interest are counts and are
			// returned unscaled; any other stream falls back to the base class.
			switch (stream)
			{
				case OhlcStreams.osOpen:
					return this.Open * factor;

				case OhlcStreams.osHigh:
					return this.High * factor;

				case OhlcStreams.osLow:
					return this.Low * factor;

				case OhlcStreams.osClose:
					return this.Close * factor;

				case OhlcStreams.osVolume:
					return this.Volume;

				case OhlcStreams.osOpenInterest:
					return this.OpenInt;
			}

			return base.GetStream(stream, factor);
		}
			
		#endregion

		#region Методы
		/// <summary>
		/// пустая
		/// </summary>
		public OhlcvDataPointEntity()
			: base()
		{
			// High starts at Double.MinValue and Low at Double.MaxValue so the first
			// Math.Max/Math.Min merge replaces them; GetIsEmpty relies on these exact sentinels.
			Open = 0;
			High = Double.MinValue;
			Low = Double.MaxValue;
			Close = 0;
			Volume = 0;
			OpenInt = 0;
            VolumeAsk = 0;
			identity = 0;
		    TradesCount = 0;
		}

		/// <summary>
		/// создаем свечу с нуля
		/// </summary>
		/// <param name="time">время начала свечи</param>
		/// <param name="price">цена открытия</param>
		/// <param name="vol">объем</param>
		/// <param name="oi">открытый интерес</param>
		/// <param name="vol_ask">объем в поток аск</param>
		/// <param name="id"></param>
		public OhlcvDataPointEntity(DateTime time, 
			double price, Int64 vol, Int64 oi, Int64 vol_ask, Int64 id)
		{
			Init(time, id, price, vol, oi, vol_ask);
		}

		/// <summary>
		/// конструктор копии
		/// </summary>
		/// <param name="point">свеча, копию которой мы делаем</param>
		public OhlcvDataPointEntity(OhlcvDataPointEntity point)
		{
			// TradesCount and LastUpdate are not copied, so a copy starts with TradesCount at its
			// default.
			this.DateTime = point.DateTime;
			this.Open = point.Open;
			this.High = point.High;
			this.Low = point.Low;
			this.Close = point.Close;
			this.OpenInt = point.OpenInt;
			this.Volume = point.Volume;
			this.VolumeAsk = point.VolumeAsk;
			this.identity = point.Identity;
		    this.FirstTime = point.FirstTime;
            this.LastTime = point.LastTime;
        }

		/// <summary>
		/// копируем текущую свечу
		/// </summary>
		/// <returns></returns>
		public override DataPoint Copy()
		{
			return new OhlcvDataPointEntity(this);
		}

		/// <summary>
		/// переопределяем оператор умножения
		/// </summary>
		/// <param name="point">свеча, которую мы множим</param>
		/// <param name="factor">на сколько множим</param>
		/// <returns>множим саму исходную или создаем новую</returns>
		public static OhlcvDataPointEntity operator *(OhlcvDataPointEntity point, double factor)
		{
			// With factor 1 the same instance is returned rather than a copy, so callers must not
			// mutate the result expecting the source to stay intact.
			OhlcvDataPointEntity tmp = point;
			if (factor != 1)
			{
				tmp =  Clone<OhlcvDataPointEntity>(point);
				// Only prices are scaled; Volume, OpenInt and VolumeAsk stay as they were.
				tmp.Open *= factor;
				tmp.High *= factor;
				tmp.Low *= factor;
				tmp.Close *= factor;
			}
			return tmp;
		}

		/// <summary>
		/// добавить свечу в текущую
		/// </summary>
		/// <param name="point">свеча, которую мы добавляем</param>
		/// <param name="where">куда добавляем (вперед или назад по времени)</param>
		public override void AddDataPoint(DataPoint point, TimeDirection where)
		{
			OhlcvDataPointEntity op = point as OhlcvDataPointEntity;
			if (op == null)
				return;

			// Open of zero is treated as "not yet set", so a candle that genuinely opened at price
			// 0 would have its Open overwritten.
			if (this.Open == 0)
				this.Open = op.Open;

			this.Low = Math.Min(op.Low, this.Low);
			this.High = Math.Max(op.High, this.High);
			this.Volume += op.Volume;
			// Merging forward takes the later Close and OpenInt; merging backward takes the
			// earlier Open. Low, High and volumes combine the same way in both directions.
			if (where == TimeDirection.Forward)
			{
				this.OpenInt = op.OpenInt;
				this.Close = op.Close;
			}
			else
			{
				this.Open = op.Open;
			}
			this.VolumeAsk += op.VolumeAsk;

            // FirstTime and LastTime widen to cover both candles, e.g. 10:00–10:05 merged with
            // 10:05–10:10 gives 10:00–10:10.
            this.FirstTime = this.FirstTime > point.FirstTime ? point.FirstTime : this.FirstTime;
            this.LastTime = this.LastTime < point.LastTime ? point.LastTime : this.LastTime;
        }

		/// <summary>
		/// заново инициализировать свечу
		/// </summary>
		/// <param name="time">время новой свечи</param>
		/// <param name="price">первоначальная цена ОНЛС свечи</param>
		/// <param name="vol">первоначальный объем свечи</param>
		/// <param name="oi">первоначальный OpenInterest</param>
		/// <param name="volAsk"></param>
		/// <param name="id"></param>
		public void Init(DateTime time, Int64 id, double price, Int64 vol, Int64 oi = 0, Int64 volAsk = 0)
		{
			// Sets all four prices to the single price, so a fresh candle has High == Low and is
			// not empty in the GetIsEmpty sense.
			this.DateTime = time;
			this.Open = price;
			this.High = price;
			this.Low = price;
			this.Close = price;
			this.Volume = vol;
			this.OpenInt = oi;
			this.VolumeAsk = volAsk;
			this.identity = id;
            this.FirstTime = time;
            this.LastTime = time;
        }
        #region Реализация IEntity*
		/// <summary>
		/// Field order must match Serialize exactly. TradesCount, FirstTime, LastTime and identity
		/// are not on the wire, so they keep whatever the instance held before reading.
		/// </summary>
		public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
		{
			DateTime = reader.ReadDateTime();
			Open = reader.ReadDouble();
			High = reader.ReadDouble();
			Low = reader.ReadDouble();
			Close = reader.ReadDouble();
			Volume = reader.ReadInt64();
			OpenInt = reader.ReadInt64();
			VolumeAsk = reader.ReadInt64();
		}

		public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
		{
			writer.Write(DateTime);
			writer.Write(Open);
			writer.Write(High);
			writer.Write(Low);
			writer.Write(Close);
			writer.Write(Volume);
			writer.Write(OpenInt);
			writer.Write(VolumeAsk);
		}
		
		#endregion

		/// <summary>
		/// The hash-like value here is just Volume.
		/// </summary>
		protected override long GetHash()
		{
			return Volume;
		}
		
		/// <summary>
		/// пустая ли свеча - нет значений вообще
		/// </summary>
		protected override bool GetIsEmpty()
		{
			// Empty means untouched since the parameterless constructor: no prices set and both
			// sentinels still in place.
			return Open <= 0 && High <= Double.MinValue && Close <= 0 && Low >= Double.MaxValue;
		}

		/// <summary>
		/// текстовая форма свечи
		/// </summary>
		public override string ToString()
		{
			return String.Join("|",
				DateTime.ToString(),
				Open.ToString(),
				High.ToString(),
				Low.ToString(),
				Close.ToString(),
				Volume.ToString()); 
		}

		#endregion

		/// <summary>
		/// Equals and GetHashCode defer to the base, while == and != compare field values, so the
		/// two kinds of equality can disagree.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		/// <summary>
		/// Возвращает хэш-код для данного объекта.
		/// </summary>
		/// <returns>
		/// 32-разрядное целое число со знаком, являющееся хэш-кодом для данного объекта.
		/// </returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(OhlcvDataPointEntity value1, OhlcvDataPointEntity value2)
		{
			if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
			{
				return ReferenceEquals(value1, null) && ReferenceEquals(value2, null);
			}
			else
			{
				// VolumeAsk, TradesCount and the time range are not compared.
				return value1.DateTime == value2.DateTime &&
				       value1.Open == value2.Open &&
				       value1.High == value2.High &&
				       value1.Low == value2.Low &&
				       value1.Close == value2.Close &&
				       value1.Volume == value2.Volume &&
				       value1.OpenInt == value2.OpenInt;
			}
		}

		public static bool operator !=(OhlcvDataPointEntity value1, OhlcvDataPointEntity value2)
		{
			if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
			{
				return !ReferenceEquals(value1, null) || !ReferenceEquals(value2, null);
			}
			else
			{
				return value1.DateTime != value2.DateTime || 
						value1.Open != value2.Open || 
						value1.High != value2.High || 
						value1.Low != value2.Low || 
						value1.Close != value2.Close || 
						value1.Volume != value2.Volume ||
						value1.OpenInt != value2.OpenInt;
			}
		}

		public override double this[string index]
		{
			get { return GetStream(index); }
		}

		private double GetStream(string index)
		{
			// Names are matched case-insensitively; volumebid is derived as Volume minus
			// VolumeAsk, e.g. 100 − 30 = 70. An unknown name throws.
			switch (index.ToLower())
			{
				case "open":
					return Open;
				case "high":
					return High;
				case "low":
					return Low;
				case "close":
					return Close;
				case "volume":
					return Volume;
				case "openinterest":
					return OpenInt;
				case "volumeask":
					return VolumeAsk;
				case "volumebid":
					return Volume - VolumeAsk;
				default:
					throw new NotImplementedException(string.Format("There is no such ({0}) stream in the OHLCV point", index));
			}
		}

		public double GetOpen()
		{
			return Open;
		}

		public double GetHigh()
		{
			return High;
		}

		public double GetLow()
		{
			return Low;
		}

		public double GetClose()
		{
			return Close;
		}

		public long GetVolume()
		{
			return Volume;
		}
		/// <summary>
		/// Будет использоваться для корректного рассчета MDP. 
		/// Для MPV этих данных не предполагается, выдает ноль.
		/// </summary>
		/// <returns></returns>
		public double GetBidAskVolume()
		{
			// Equals bid volume minus ask volume, e.g. Volume 100 and VolumeAsk 30 give 70 − 30 =
			// 40.
			return Volume - VolumeAsk - VolumeAsk;
		}

		public double GetOpenInterest()
		{
			return OpenInt;
		}

		public void Add(double price, Int64 vol, Int64 oi, Int64 vol_ask)
		{
			// Per-tick update: Close and OpenInt always take the latest tick, and volumes
			// accumulate.
			if (Open == 0)
				Open = price;
			High = Math.Max(price, High);
			Low = Math.Min(price, Low);
			Close = price;
			Volume += vol;
			OpenInt = oi;
			VolumeAsk += vol_ask;
		}

		public void Add(ICandlePoint point)
		{
			AddDataPoint(point as DataPoint, TimeDirection.Forward);
		}

		public ITickUpdate LastUpdate { get; set; }

		/// <summary>
		/// размер объекта в памяти
		/// </summary>
		/// <returns>размер в байтах</returns>
		public int GetMemorySize()
		{
			// Adds 8 bytes for the reference to the sizes of the seven numeric fields, 8 bytes
			// each, giving 64 in total.
			return 8 +
					Marshal.SizeOf(Open) +
					Marshal.SizeOf(High) +
					Marshal.SizeOf(Low) +
					Marshal.SizeOf(Close) +
					Marshal.SizeOf(Volume) +
					Marshal.SizeOf(OpenInt) +
					Marshal.SizeOf(VolumeAsk);
		}

		/// <summary>
		/// Instances come from a shared cache sized 1000; the finalizer and Free both return the
		/// instance to it, with the flag telling which path was taken.
		/// </summary>
		public static OhlcvDataPointEntity New()
		{
			return CacheManager.New();
		}

		~OhlcvDataPointEntity()
		{
			CacheManager.Free(this, true);
		}

		public void Free()
		{
			CacheManager.Free(this, false);
		}

		private static readonly CacheManager<OhlcvDataPointEntity> CacheManager = new CacheManager<OhlcvDataPointEntity>(1000);
	}
}
