using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Core;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// Наличные позиции: one row per trading section (razdel) holding the chosen instrument, with
    /// its place of account and its positions: today's cash position (T0) and the planned one after
    /// the day's deals and transfers settle, in pieces and in roubles at the account price. Engine
    /// sends the positions; the link group (GroupType/IdGroup) narrows them to an account or a
    /// sub-account.
    /// </summary>
    public partial class PositionsByMarketBoardControl
    {
        private static readonly string[] PositionColumns = { "TodayPosition", "TodayPositionVolume", "PlanPosition", "PlanPositionVolume" };

        /// <summary>
        /// Puts the instrument's positions in the grid: rows keyed by section (SupportDict), rows
        /// of sections no longer given are dropped.
        /// </summary>
        public void UpdateClientPositions(IEnumerable<ClientSubAccPositionEntity> positions)
        {
            EnsureColumns();
            var given = new HashSet<int>();
            dataTable.BeginLoadData();
            foreach (var position in positions.Where(Accepts))
            {
                DataRow row;
                if (!SupportDict.TryGetValue(position.IdRazdel, out row))
                {
                    row = dataTable.NewRow();
                    dataTable.Rows.Add(row);
                    SupportDict[position.IdRazdel] = row;
                }
                given.Add(position.IdRazdel);
                Engine.UpdateRowFromEntity(row, position);
                SubAccountRazdelEntity razdel = DataStorageShared.SubAccountRazdels.Primary[position.IdRazdel];
                if (razdel != null)
                    Engine.UpdateRowFromEntity(row, razdel);
                double plan = position.BackPos + position.TrnIn - position.TrnOut + position.BuyQty - position.SellQty;
                row["TodayPosition"] = position.SubAccNalPos;
                row["TodayPositionVolume"] = position.SubAccNalPos * position.UchPriceRur;
                row["PlanPosition"] = plan;
                row["PlanPositionVolume"] = plan * position.UchPriceRur;
            }
            foreach (var idRazdel in SupportDict.Keys.Where(k => !given.Contains(k)).ToList())
            {
                dataTable.Rows.Remove(SupportDict[idRazdel]);
                SupportDict.Remove(idRazdel);
            }
            dataTable.EndLoadData();
        }

        private bool Accepts(ClientSubAccPositionEntity position)
        {
            if (IdGroup == 0)
                return true;
            switch (GroupType)
            {
                case Core.GridGroupType.Account:
                    return position.IdAccount == IdGroup;
                case Core.GridGroupType.SubAccount:
                    return position.IdSubAccount == IdGroup;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The computed position columns and the place-of-account column get their table columns.
        /// </summary>
        private void EnsureColumns()
        {
            foreach (var name in PositionColumns.Where(n => !dataTable.Columns.Contains(n)))
            {
                dataTable.Columns.Add(name, typeof(double));
                gridView.Columns[name].FieldName = name;
            }
            if (!dataTable.Columns.Contains("CodeDepoAccount"))
                dataTable.Columns.Add("CodeDepoAccount", typeof(string));
            СodeDepoAccount.FieldName = "CodeDepoAccount";
        }

        /// <summary>
        /// A column and the one below it in its band share a width: the widest text of both.
        /// </summary>
        private void OnCalcColumnBestWidth(EventCalcColumnBestWidth e)
        {
            var column = e.Column as BandedGridColumn;
            if (column == null || column.OwnerBand == null || dataTable == null)
                return;
            var font = GetDefaultCellFont(column);
            int width = 0;
            foreach (BandedGridColumn bandColumn in column.OwnerBand.Columns)
            {
                if (!bandColumn.Visible || !dataTable.Columns.Contains(bandColumn.FieldName))
                    continue;
                width = Math.Max(width, gridView.TextWidth(bandColumn.Caption, font));
                foreach (DataRow row in dataTable.Rows)
                    width = Math.Max(width, gridView.TextWidth(Convert.ToString(row[bandColumn.FieldName]), font));
            }
            e.NewWidth = width + 6;
            e.Handled = true;
        }
    }
}
