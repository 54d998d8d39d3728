using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// Позиции субсчетов клиентов
	/// </summary>
	public class ClientSubAccPositionEntity : EntityBase, IIdCompressed<int>
	{
		/// <summary>
		/// Identifies this record type for the entity machinery.
		/// </summary>
		public override EntityType TypeID
		{
			get { return EntityType.ClientSubAccPosition; }
		}

		/// <summary>
        /// id позиций субсчетов клиентов
		/// </summary>
		public int IdPosition { get; set; }

		/// <summary>
		/// id инструмента, к которому относятся трн. или поз.
		/// </summary>
		public int IdObject { get; set; }
		/// <summary>
		/// id раздела доступа
		/// </summary>
		public int IdRazdel { get; set; }
		/// <summary>
		/// id технологического субсчета
		/// </summary>
		public int IdSubAccount { get; set; }
		/// <summary>
		/// id счета, к которому относится сделка
		/// </summary>
		public int IdAccount { get; set; }
		/// <summary>
		/// id дополнительной валюты
		/// </summary>
		public int IdFiBalance { get; set; }
		/// <summary>
		/// id вспомогательного инструмента,
		/// который определяет условия
		/// торгов (для расчета цены)
		/// </summary>
		public int IdObjectOfUchPrice { get; set; }

        /// <summary>
		/// дата начала вчерашней сессии
		/// </summary>
		public DateTime BackDate { get; set; }

		/// <summary>
		/// Вчерашняя позиция в валюте инструмента
		/// </summary>
		public double BackUchPriceRur { get; set; }
		/// <summary>
		/// Вчерашняя позиция (restOutQty)
		/// </summary>
		public double BackPos { get; set; }

		/// <summary>
		/// средневзвешенная цена покупок
		/// </summary>
		public double AwPriceBuy { get; set; }

		/// <summary>
		/// объем заявок на покупку
		/// </summary>
		public double BuyVal
		{
			// Derived on every read from the weighted average price times quantity, e.g. 100.5 ×
			// 10 = 1005; there is no setter.
			get { return AwPriceBuy * BuyQty; }
		}

		/// <summary>
		/// средневзвешенная цена продаж      
		/// </summary>
		public double AwPriceSell { get; set; }

		/// <summary>
		/// объем заявок на продажу
		/// </summary>
		public double SellVal
		{
			// Derived the same way as BuyVal, from AwPriceSell and SellQty.
			get { return AwPriceSell * SellQty; }
		}

		/// <summary>
		/// курс инструмента к рублю      
		/// </summary>
		public double CurRate { get; set; }

		/// <summary>
		/// НКД в пунктах. Используется для облигаций.
		/// </summary>
		public double PSTNKD { get; set; }

		/// <summary>
		/// Вх.трн.
		/// </summary>
		public double TrnIn { get; set; }

		/// <summary>
		/// Исх.Трн.
		/// </summary>
		public double TrnOut { get; set; }

		/// <summary>
		/// Количество инструмента в заявках на покупку       
		/// </summary>
		public double BuyQty { get; set; }

		/// <summary>
		/// Количество инструмента в заявках на продажу       
		/// </summary>
		public double SellQty { get; set; }

		/// <summary>
		/// Подсчитанная за ТС стоим. позиция
		/// </summary>
		public double TrdPL { get; set; }

		/// <summary>
		/// Учетная цена в валюте инструмента
		/// </summary>
		public double UchPriceRur { get; set; }

		/// <summary>
		/// Учетная цена в валюте биржи
		/// </summary>
		public double UchPrice { get; set; }

		/// <summary>
		/// Дисконт, рассчит. на текущий день по заявкам
		/// на покупку
		/// </summary>
		public double MarginDiscountBuyD0 { get; set; }

		/// <summary>
		/// Дисконт, рассчит. на текущий день по заявкам
		/// на продажу
		/// </summary>
		public double MarginDiscountSellD0 { get; set; }

		/// <summary>
		/// Дисконт, рассчит. на следующий день по заявкам
		/// на покупку
		/// </summary>
		public double MarginDiscountBuyDX { get; set; }

		/// <summary>
		/// Дисконт, рассчит. на следующий день по заявкам
		/// на продажу
		/// </summary>
		public double MarginDiscountSellDX { get; set; }

		/// <summary>
		/// К доплате
		/// </summary>
		public double VariationMargin { get; set; }

		/// <summary>
		/// Куплено эквивалентом продажи
		/// </summary>
		public double SessionBuyQty { get; set; }

		/// <summary>
		/// Куплено в валюте инструмента
		/// </summary>
		public double SessionBuyVal { get; set; }

		/// <summary>
		/// Продано эквивалентом продажи
		/// </summary>
		public double SessionSellQty { get; set; }

		/// <summary>
		/// Продано в валюте инструмента
		/// </summary>
		public double SessionSellVal { get; set; }
        /// <summary>
		/// за день в руб.            
		/// </summary>
		public double SubAccNalPos { get; set; }



		#region Реализация интерфейса IIdCompressed

		/// <summary>
		/// IdPosition serves as the compressed key, so it must be unique among positions.
		/// </summary>
		public int IdCompressed { get { return IdPosition; } }

		#endregion
	}
}
