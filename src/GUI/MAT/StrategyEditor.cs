/*
 * Wraps a DataPointsEnum value in an object whose ToString gives a display label, and declares
 * StrategyEditor as a partial dialog class.
 */
using System;
using SELRABEX.Common.DataStructures;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using GUI.Controls;
using TA;
using TA.Script;
using SELRABEX.Common;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace GUI.MAT
{
    public partial class StrategyEditor : AdDialog
    {
    }

    public class AcInputType
    {
        /// <summary>
        /// Public and mutable, so changing it after construction changes what ToString returns.
        /// </summary>
        public DataPointsEnum Type;

        public AcInputType(DataPointsEnum type)
        {
            Type = type;
        }

        /// <summary>
        /// Maps EndBar to "OHLC" and AllTrades to a Russian label. Any other Type value yields an
        /// empty string and shows blank.
        /// </summary>
        public override string ToString()
        {
            string retVal = "";
            switch (Type)
            {
                case DataPointsEnum.EndBar:
                    retVal = "OHLC";
                    break;
                case DataPointsEnum.AllTrades:
                    retVal = "Все сделки";
                    break;
            }
            return retVal;
        }
    }
}
