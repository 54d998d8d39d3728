/*
 * Part of the MTSReport report control. It holds two nested lists that keep grid rows together
 * with a dictionary from key to row: trade reports are keyed by ID and signal points by SID.
 * Append replaces a row in place when its key is already indexed and adds it otherwise, Find looks
 * rows up by key, and clearing resets the list and the dictionary together.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using GUI.MAT;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace GUI.MAT
{
    public partial class MTSReport : ADControl, MTS.IMTSReport, MTS.IReportControl, IProcessFormMessage<SelectedRobotMessage>
    {
        /// <summary>
        /// One ru-RU culture instance shared by every MTSReport.
        /// </summary>
        private static CultureInfo Culture = new CultureInfo("ru-RU");

        internal class TradeBindingList : BindingList<MTS.Signal4Report>
        {
            /// <summary>
            /// Maps each ID to the row object currently in the list, so it must change whenever the
            /// list changes.
            /// </summary>
            private Dictionary<long, MTS.Signal4Report> keys;

            /// <summary>
            /// Clear() calls this, so the index starts empty again and keeps no rows that have left
            /// the list.
            /// </summary>
            protected override void ClearItems()
            {
                this.keys = new Dictionary<long, MTS.Signal4Report>();
                base.ClearItems();
            }

            protected void RemoveTrade(long key)
            {
                MTS.Signal4Report signal4Report = null;
                // Only keys still in the index are removed; unknown keys are ignored.
                if (this.keys.TryGetValue(key, out signal4Report))
                {
                    this.keys.Remove(key);
                    base.Remove(signal4Report);
                }
            }

            public void Append(MTS.Signal4Report row, bool IsNew = false)
            {
                MTS.Signal4Report signal4Report = null;
                int index = -1;
                // Example: if ID 5 is indexed and its row sits at position 2, index becomes 2 and
                // the new row replaces it, so the count is unchanged; an unknown ID 7 leaves index
                // at -1 and the row is added at the end.
                if (IsNew || this.keys.TryGetValue(row.ID, out signal4Report))
                {
                    index = base.IndexOf(signal4Report);
                }
                    
                this.keys[row.ID] = row;
                // Setting through the indexer raises an item-changed notification rather than an
                // add, so a bound grid updates the existing row.
                if (index >= 0)
                    base[index] = row;
                else
                    base.Add(row);
            }

            public MTS.Signal4Report Find(long key)
            {
                MTS.Signal4Report signal4Report = null;
                // When the key is absent, the out value stays null, so null is returned.
                this.keys.TryGetValue(key, out signal4Report);
                return signal4Report;
            }

            public TradeBindingList()
            {
                this.keys = new Dictionary<long, MTS.Signal4Report>();
            }
        }

        internal class SignalBindingList : BindingList<MTS.SignalPoint>
        {
            /// <summary>
            /// Same scheme as the trade list, but keyed by the int SID.
            /// </summary>
            private Dictionary<int, MTS.SignalPoint> keys;

            protected override void ClearItems()
            {
                this.keys = new Dictionary<int, MTS.SignalPoint>();
                base.ClearItems();
            }

            public void RemoveSignal(int key)
            {
                MTS.SignalPoint signalPoint = null;
                if (this.keys.TryGetValue(key, out signalPoint))
                {
                    this.keys.Remove(key);
                    base.Remove(signalPoint);
                }
            }

            public void Append(MTS.SignalPoint row, bool IsNew = false)
            {
                MTS.SignalPoint signalPoint = null;
                int index = -1;
                // The same replace-or-add rule as the trade list, applied by SID.
                if(IsNew || this.keys.TryGetValue(row.SID, out signalPoint))
                    index = base.IndexOf(signalPoint);

                this.keys[row.SID] = row;
                if (index >= 0)
                    base[index] = row;
                else
                    base.Add(row);
            }

            public MTS.SignalPoint Find(int key)
            {
                MTS.SignalPoint signalPoint = null;
                // Returns null when the SID isn't indexed.
                this.keys.TryGetValue(key, out signalPoint);
                return signalPoint;
            }

            public SignalBindingList()
            {
                this.keys = new Dictionary<int, MTS.SignalPoint>();
            }
        }
    }
}
