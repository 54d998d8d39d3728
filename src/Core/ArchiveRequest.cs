namespace Core {
	using SELRABEX.Common.DataStructures;
	using System;
	using System.ServiceModel;

	/// <summary>
	/// One history request for instrument IdFi around Start. Setting Fulfilled or Erased to true
	/// makes Control recheck its active requests.
	/// </summary>
	public class ArchiveRequest {
		public static int Timeout = 60;

		public int IdRequest; // Уникальный идентификатор
		public int IdFi; // ID запрашиваемого инструмента
		public int Period; // таймфрейм
		public int ControlPeriod; // таймфрейм для поиска контрольных точек
		public DataPointsEnum PointType; // Тип данных
		public DateTime Start; // Исходная дата точки, вокруг которой запрашиваем историю
		public int CountLeft; // Количество дней назад, за которые производится запрос
		public int CountRight; // Количество дней вперед, за которые производится запрос
		public IControlForArchiveRequest Control; // контрольные данные за период, в котором идет запрос
		public bool InDays;
		public int Hash; // тот же, что в хэшах
		private bool _Fulfilled;
		public bool Fulfilled {
			get {
				return this._Fulfilled;
			}
			set {
				this.SetFullfilled(value);
			}
		}
		/// <summary>
		/// Only setting true notifies Control. Setting false just stores the flag, so the
		/// constructor's Fulfilled = false never calls Control.
		/// </summary>
		private void SetFullfilled(bool value) {
			this._Fulfilled = value;
			if(this.Control == null || !value) {
				return;
			}
			this.Control.CheckActiveRequests();
		}

		private bool _erased;
		public bool Erased {
			get {
				return this._erased;
			}
			set {
				this._erased = value;
				// Same rule as Fulfilled: only true notifies Control.
				if(this.Control == null || !value) {
					return;
				}
				this.Control.CheckActiveRequests();
			}
		}
		public bool ConstantCount; // Если true и InDays == false - загрузить заборным методом
		public DateTime? LeftBound; // Левая граница запрашиваемого диапазона (если не null)
		public DateTime? RightBound; // Правая граница запрашиваемого диапазона (если не null)
		public int? ConstantDays;
		public bool Stretch; // если кол-во реальных данных не хватает, запросить больше (для стаканов и о/о), такое случается из-за того, что листинг могут остановить и не запускать несколько дней
		public int CandleStep = -1;

		private RequestProtocol _Protocol;
		public RequestProtocol Protocol {
			get {
				return this._Protocol;
			}
			set {
				this.SetProtocol(value);
			}
		}
		private void SetProtocol(RequestProtocol value) {
			this._Protocol = value;
		}

		public int PointsCount;

		public ArchiveRequest(int id, int timeframe, DataPointsEnum pointType, DateTime start, int backward, int forward, bool days, IControlForArchiveRequest control, int hash, bool constCount, RequestProtocol protocol = null, int pointsCount = 0, bool stretch = false, int candleStep = 1) {
			this.IdFi = id;
			this.Period = timeframe;
			// ControlPeriod is copied once here and stays 0 when control is null. Assigning
			// Control later does not update it.
			if(control != null) {
				this.ControlPeriod = control.Period;
			}
			this.PointType = pointType;
			this.Start = start;
			this.CountLeft = backward;
			this.CountRight = forward;
			this.InDays = days;
			this.Control = control;
			this.Hash = hash;
			this.Fulfilled = false;
			this.created = DateTime.Now;
			this.ConstantCount = constCount;
			this.Protocol = protocol;
			this.PointsCount = pointsCount;
			this.Stretch = stretch;
			this.CandleStep = candleStep;
	 }

		private readonly DateTime created; // Время создания запроса 
		public DateTime Created {
			get {
					return this.created;
			}
		}

		/// <summary>
		/// Equality is by request parameters, not identity. IdRequest, Hash, the flags, Protocol,
		/// Created, PointsCount and CandleStep are ignored. Control is compared by reference, and
		/// two nulls are equal.
		/// </summary>
		public static bool operator ==(ArchiveRequest value1, ArchiveRequest value2) {
			if(((object)value1 == null) || ((object)value2 == null)) {
				return (((object)value1 == null) && ((object)value2 == null));
			}
			return ((value1.Control == value2.Control) && (value1.CountLeft == value2.CountLeft) && (value1.CountRight == value2.CountRight) && (value1.IdFi == value2.IdFi) && (value1.Period == value2.Period) && (value1.PointType == value2.PointType) && (value1.Start == value2.Start) && (value1.ConstantDays == value2.ConstantDays) && (value1.LeftBound == value2.LeftBound) && (value1.RightBound == value2.RightBound));
		}

		/// <summary>
		/// Must stay the exact negation of ==. Keep both field lists in step.
		/// </summary>
		public static bool operator !=(ArchiveRequest value1, ArchiveRequest value2) {
			if(((object)value1 == null) || ((object)value2 == null)) {
				return (((object)value1 != null) || ((object)value2 != null));
			}
			return ((value1.Control != value2.Control) || (value1.CountLeft != value2.CountLeft) || (value1.CountRight != value2.CountRight) || (value1.IdFi != value2.IdFi) || (value1.Period != value2.Period) || (value1.PointType != value2.PointType) || (value1.Start != value2.Start) || (value1.ConstantDays != value2.ConstantDays) || (value1.LeftBound != value2.LeftBound) || (value1.RightBound != value2.RightBound));
		}

		public override string ToString() {
			return string.Format("Control={0};Created={1};Erased={2};IdFi={3};PointType={4};Period={5};Fulfilled={6};Start={7};CountLeft={8};CountRight={9};IdRequest={10}", new object[] { this.Control, this.Created, this.Erased, this.IdFi, this.PointType, this.Period, this.Fulfilled, this.Start, this.CountLeft, this.CountRight, this.IdRequest });
		}

		/// <summary>
		/// Narrower than ==: Control, ConstantDays and the bounds are not compared.
		/// </summary>
		public bool Compare(int idFI, DataPointsEnum type, int period, DateTime center, int countLeft, int countRight) {
			bool result = ((this.IdFi == idFI) && (this.PointType == type) && (this.Period == period) && (this.Start == center));
			result = (result && (this.CountLeft == countLeft) && (this.CountRight == countRight));
			return result;
		}
	}
}
