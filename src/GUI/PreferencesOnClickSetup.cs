/*
 * Lets the user bind each allowed on-click action to one grid column, and keeps the control's
 * column-name-to-action map in step with those choices. FillParamsInternal builds a label and a
 * drop-down per action once, then on every call selects in each drop-down the column the map gives
 * its action. While a list is open, Properties_MeasureItem hides columns the map already binds
 * elsewhere. Apply rebuilds the map from the drop-downs, and CheckColumnsAvailability greys out
 * labels whose column is unset or hidden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace GUI
{
    public class PreferencesOnClickSetup : PreferencesBase
    {
        /// <summary>
        /// Their order sets the top-to-bottom order of the rows.
        /// </summary>
        private OnClickAction[] AllowedClickActions;
        /// <summary>
        /// Item 0 is a placeholder meaning no column; every later item wraps one grid column.
        /// </summary>
        private Dictionary<OnClickAction, ComboBoxEdit> columnSelectors = new Dictionary<OnClickAction, ComboBoxEdit>();
        private Dictionary<OnClickAction, LabelControl> labels = new Dictionary<OnClickAction, LabelControl>();
        /// <summary>
        /// Guards the row building so that refilling never adds a second set of controls.
        /// </summary>
        private bool inited;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        public PreferencesOnClickSetup(params OnClickAction[] allowedActions)
        {
            AllowedClickActions = allowedActions;
            InitializeComponent();
        }

        protected override void FillParamsInternal()
        {
	        if (!inited)
	        {
	            inited = true;
	            // Rows start at y 40, below the headings at y 10, and sit 26 px apart: the third
	            // action is at 40 + 2 × 26 = 92.
	            int currentY = 40;
	            int currentX = label2.Location.X;

	            foreach (OnClickAction action in AllowedClickActions)
	            {
	                ComboBoxEdit cb = new ComboBoxEdit();
	                cb.Properties.MeasureItem += this.Properties_MeasureItem;
	                cb.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
	                cb.Location = new Point(currentX, currentY);
	                // With the designer width 393 and label2 at x 197 this gives 393 − 197 − 5 =
	                // 191 px; the right anchor keeps the 5 px margin on resize.
	                cb.Width = Width - currentX - 5;
	                cb.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
	                Controls.Add(cb);
	                string caption = "UNKNOWN";
	                switch (action)
	                {
	                    case OnClickAction.BuySellAction:
	                        caption = "Торговый приказ";
	                        break;
	                    case OnClickAction.BuySellActionCall:
	                        caption = "Торговый приказ Колл";
	                        break;
	                    case OnClickAction.BuySellActionPut:
	                        caption = "Торговый приказ Пут";
	                        break;
	                    case OnClickAction.ShowChart:
	                        caption = "График";
	                        break;
	                    case OnClickAction.ShowDetailedQuote:
	                        caption = "Детальная котировка";
	                        break;
	                    case OnClickAction.ShowQueue:
	                        caption = "Очередь заявок";
	                        break;
	                    case OnClickAction.ShowSummary:
	                        caption = "Сводка";
	                        break;
	                    case OnClickAction.ShowTimeAndSales:
	                        caption = "Лента сделок";
	                        break;
	                    case OnClickAction.ShowOrderLog:
	                        caption = "История по заявке";
	                        break;
	                    case OnClickAction.ShowInternalOrderLog:
	                        caption = "Отчет по заявке";
	                        break;
	                }

	                LabelControl l = new LabelControl();
	                l.Location = new Point(label1.Location.X + 5, currentY + 2);
	                l.Text = caption;
	                l.AutoSize = true;
	                Controls.Add(l);
	                columnSelectors[action] = cb;
	                labels[action] = l;
	                
	                cb.Properties.Items.BeginUpdate();
	                // The other methods treat SelectedIndex 0 as no column and cast every later
	                // item to GridBandComboBoxItem.
	                cb.Properties.Items.Add("Нет");

	                foreach (BandedGridColumn column in GridView.Columns)
	                {
	                    // Columns hidden from the customization form or placed in toolbar bands
	                    // are never offered.
	                    if (!column.OptionsColumn.ShowInCustomizationForm)
	                        continue;
	                    if (column.OwnerBand != null && column.OwnerBand.IsToolbar())
	                        continue;

	                    PreferencesGridBands.GridBandComboBoxItem item = new PreferencesGridBands.GridBandComboBoxItem(column);
	                    cb.Properties.Items.Add(item);
	                }
	                cb.Properties.Items.EndUpdate();
	                currentY += 26;
	            }
	            SubscribeEvents();
			}

            // Runs on every call: selects the column the map binds to each action, or the
            // placeholder when none does.
            foreach (var pair in columnSelectors)
            {
                bool found = false;
                foreach (var kvp in parentForm.control.Actions)
                {
                    // Only the first map entry for this action is tried; if its column is not in
                    // the list, the placeholder is chosen below.
                    if (kvp.Value == pair.Key)
                    {
                        // Look for given column
                        foreach (var obj in pair.Value.Properties.Items)
                        {
                            var gridColumn = obj as PreferencesGridBands.GridBandComboBoxItem;
                            if (gridColumn == null)
                                continue;

                            // Columns are matched by Name, the key Apply writes into the map.
                            if (gridColumn.Column.Name == kvp.Key)
                            {
                                pair.Value.SelectedItem = obj;
                                found = true;
                                break;
                            }
                        }
                        break;
                    }
                }

                if (!found)
                {
                    pair.Value.SelectedIndex = 0;
                }
            }

            CheckColumnsAvailability();
        }

        /// <summary>
        /// Gives a row zero height, hiding it, when the map already binds that column and it is not
        /// this drop-down's own selection; the placeholder at index 0 is always shown. If column A
        /// is bound to ShowChart, A vanishes from the other actions' lists but stays in ShowChart's
        /// list while selected there.
        /// </summary>
        void Properties_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            ComboBoxEdit editor = (ComboBoxEdit) sender;
            if (e.Index > 0)
            {
                var item = (PreferencesGridBands.GridBandComboBoxItem) editor.Properties.Items[e.Index];
                if (editor.SelectedItem != item &&
                    Control.Actions.ContainsKey(item.Column.Name))
                {
                    e.ItemHeight = 0;
                }
            }
        }

        /// <summary>
        /// A label is enabled only when a column is chosen and that column is Visible in the grid.
        /// </summary>
        private void CheckColumnsAvailability()
        {
            foreach (var pair in columnSelectors)
            {
                if (pair.Value.SelectedIndex == 0)
                {
                    labels[pair.Key].Enabled = false;
                }
                else
                {
                    labels[pair.Key].Enabled = (pair.Value.SelectedItem as PreferencesGridBands.GridBandComboBoxItem).Column.Visible;
                }
            }
        }

        /// <summary>
        /// The map is cleared first, so actions left on the placeholder lose their binding; two
        /// actions picking the same column write one key twice and only one of them survives.
        /// </summary>
        protected override void Apply(bool preApply)
        {
            CheckColumnsAvailability();

            Control.Actions.Clear();
            foreach (var pair in columnSelectors)
            {
                if (pair.Value.SelectedIndex > 0)
                {
                    Control.Actions[(pair.Value.SelectedItem as PreferencesGridBands.GridBandComboBoxItem).Column.Name] = pair.Key;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// label1 heads the caption column at x 12 and label2 the drop-down column at x 197;
        /// FillParamsInternal places its rows from these two.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.label1.Location = new System.Drawing.Point(12, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(131, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Для вызова формы";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 10F);
            this.label2.Location = new System.Drawing.Point(197, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(176, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "Двойной клик по колонке";
            // 
            // PreferencesOnClickSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "PreferencesOnClickSetup";
            this.Size = new System.Drawing.Size(393, 150);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
