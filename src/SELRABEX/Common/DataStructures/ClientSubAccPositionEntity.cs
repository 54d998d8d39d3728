using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Позиция по клиентскому СС
    /// </summary>
    public class ClientSubAccPositionEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Type tag used to route this entity.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.CSAC; }
        }

        /// <summary>
        /// Poisition Id
        /// </summary>
        public int IdPosition { get; set; }

        /// <summary>
        /// Class Id (FORT_TNF_STD_ALL_ST_ST)
        /// </summary>
        public int IdObject { get; set; }

        /// <summary>
        /// Класс Id
        /// </summary>
        public int IdRazdel { get; set; }

        /// <summary>
        /// SubAccout Id
        /// </summary>
        public int IdSubAccount { get; set; }

        /// <summary>
        /// Account Id
        /// </summary>
        public int IdAccount { get; set; }

        /// <summary>
        /// Balance Id
        /// </summary>
        public int IdFiBalance { get; set; }

        /// <summary>
        /// Класс участвующий в расчете усреднненной цены
        /// </summary>
        public int IdObjectOfUchPrice { get; set; }

        /// <summary>
        /// Дата отчетного дня
        /// </summary>
        public DateTime BackDate { get; set; }

        /// <summary>
        /// Усредненная цена
        /// </summary>
        public double BackUchPriceRur { get; set; }

        /// <summary>
        /// Позиция на начало дня
        /// </summary>
        public double BackPos { get; set; }

        /// <summary>
        /// Средняя цена покупки
        /// </summary>
        public double AwPriceBuy { get; set; }

        /// <summary>
        /// Объем покупки (BuyQty)
        /// </summary>
        public double BuyVal => AwPriceBuy * BuyQty;

        /// <summary>
        /// Средняя цена продажи
        /// </summary>
        public double AwPriceSell { get; set; }

        /// <summary>
        /// Объем продаж (SellQty)
        /// </summary>
        public double SellVal => AwPriceSell * SellQty;

        /// <summary>
        /// Текущий курс
        /// </summary>
        public double CurRate { get; set; }

        /// <summary>
        /// НКД
        /// </summary>
        public double PSTNKD { get; set; }

        /// <summary>
        /// Сумма входящих трансферов (TrnIn)
        /// </summary>
        public double TrnIn { get; set; }

        /// <summary>
        /// Сумма исходящих трансферов (TrnOut)
        /// </summary>
        public double TrnOut { get; set; }

        /// <summary>
        /// ФР: Объем покупки
        /// </summary>
        public double BuyQty { get; set; }

        /// <summary>
        /// ФР: Объем продажи
        /// </summary>
        public double SellQty { get; set; }

        /// <summary>
        /// Торговый онаружанный результат
        /// </summary>
        public double TrdPL { get; set; }

        /// <summary>
        /// Усредненная цена (руб)
        /// </summary>
        public double UchPriceRur { get; set; }

        /// <summary>
        /// Усредненная цена ($)
        /// </summary>
        public double UchPriceUSD { get; set; }

        /// <summary>
        /// Усредненная цена (euro)
        /// </summary>
        public double UchPriceEUR { get; set; }

        /// <summary>
        /// Усредненная цена (£)
        /// </summary>
        public double UchPriceGBP { get; set; }

        /// <summary>
        /// Усредненная цена (SWF)
        /// </summary>
        public double UchPriceCHF { get; set; }

        /// <summary>
        /// Усредненная цена
        /// </summary>
        public double UchPrice { get; set; }

        /// <summary>
        /// Разница цены 1 котируемых рынков (ЕСТ, ПФИ)
        /// </summary>
        public double MarginDiscountBuyD0 { get; set; }

        /// <summary>
        /// Разница цены 2 котируемых рынков (ЕСТ, ПФИ)
        /// </summary>
        public double MarginDiscountSellD0 { get; set; }

        /// <summary>
        /// Разница цены 1 котируемых рынков (Т0)
        /// </summary>
        public double MarginDiscountBuyDX { get; set; }

        /// <summary>
        /// Разница цены 2 котируемых рынков (Т0)
        /// </summary>
        public double MarginDiscountSellDX { get; set; }

        /// <summary>
        /// Вариационная маржа
        /// </summary>
        public double VariationMargin { get; set; }

        /// <summary>
        /// Объем покупки за сессию
        /// </summary>
        public double SessionBuyQty { get; set; }

        /// <summary>
        /// Сумма покупки за сессию
        /// </summary>
        public double SessionBuyVal { get; set; }

        /// <summary>
        /// Объем продажи за сессию
        /// </summary>
        public double SessionSellQty { get; set; }

        /// <summary>
        /// Сумма продажи за сессию
        /// </summary>
        public double SessionSellVal { get; set; }

        /// <summary>
        /// Остаток на СС
        /// </summary>
        public double SubAccNalPos { get; set; }

        /// <summary>
        /// Compression key: the position id.
        /// </summary>
        public int IdCompressed => IdPosition;

        /// <summary>
        /// Parameterless constructor kept so the object can be created and then filled through its
        /// setters.
        /// </summary>
        public ClientSubAccPositionEntity() {}
    }
}
