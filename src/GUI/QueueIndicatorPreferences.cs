/*
 * Builds and applies a settings page for the indicators of a QueueControl. FillParamsInternal
 * rebuilds one collapsible TorlafenList item per indicator. Each item holds a panel with spin
 * edits for the integer algorithm parameters, line width and transparency, plus a color edit, and
 * every editor is recorded in dictionaries keyed by its indicator. Apply later reads those
 * dictionaries and pushes the values back onto the indicators. Removing an item changes the
 * control at once, without waiting for Apply.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TA.Script;
using TA;
using DevExpress.XtraEditors;
using SELRABEX.Common.Helpers;

namespace GUI
{
   public class QueueIndicatorPreferences : PreferencesBase
   {
      #region СИСТЕМНЫЕ функции
   // ##################################################################################################################
   // # СИСТЕМНЫЕ функции
   // ##################################################################################################################
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
      this.torlafenList1 = new GUI.TorlafenList();
      this.SuspendLayout();
      // 
      // torlafenList1
      // 
      this.torlafenList1.CollapsedHeight = 25;
      this.torlafenList1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.torlafenList1.ExpandedItem = null;
      this.torlafenList1.Location = new System.Drawing.Point(0, 0);
      this.torlafenList1.Name = "torlafenList1";
      this.torlafenList1.Size = new System.Drawing.Size(350, 378);
      this.torlafenList1.TabIndex = 1;
      // 
      // QueueIndicatorPreferences
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.torlafenList1);
      this.Name = "QueueIndicatorPreferences";
      this.Size = new System.Drawing.Size(350, 378);
      this.ResumeLayout(false);

      }
      #endregion

      private TorlafenList torlafenList1;

      #endregion

      /// <summary>
      /// For each indicator algorithm, this holds the integer editors in the order of the
      /// algorithm's parameter list; Apply relies on that order when it builds the argument array.
      /// </summary>
      Dictionary<IndicatorBase, List<Control>> _properties = new Dictionary<IndicatorBase, List<Control>>();
      /// <summary>
      /// These three maps are keyed by the queue indicator itself and filled through the indexer,
      /// so a repeated indicator keeps only its last editor.
      /// </summary>
      Dictionary<QueueControl.QueueIndicator, ColorEdit> _colors = new Dictionary<QueueControl.QueueIndicator, ColorEdit>();
      Dictionary<QueueControl.QueueIndicator, SpinEdit> _lineWidths = new Dictionary<QueueControl.QueueIndicator, SpinEdit>();
      Dictionary<QueueControl.QueueIndicator, SpinEdit> _transparencies = new Dictionary<QueueControl.QueueIndicator, SpinEdit>();

      public QueueIndicatorPreferences()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Called from an item's OnRemove; Tag holds the QueueIndicator set in FillParamsInternal.
      /// The indicator leaves the control's list immediately, so skipping Apply does not bring it
      /// back.
      /// </summary>
      void TorlafenListItemRemove(TorlafenListItem item)
      {
         var ind = (QueueControl.QueueIndicator)item.Tag;
         ((QueueControl)Control).ListIndicators.Remove(ind);
         torlafenList1.RemoveItem(item);
      }

      protected override void Apply(bool preApply)
      {
         foreach (var pair in _properties)
         {
            var Params = new List<object>();
            // Only SpinEdits tagged atInt32 are added to these lists, so each control yields one
            // int. The decimal Value is cast, and the "d" edit mask keeps it a whole number.
            foreach (Control c in pair.Value)
            {
               enumAllowedTypes par_type = (enumAllowedTypes)c.Tag;
               if (par_type == enumAllowedTypes.atInt32)
               {
                  Params.Add((int)((SpinEdit)c).Value);
                  continue;
               }
            }
            // Values are passed by position; for example, an algorithm with two integer parameters
            // gets a two-element array in list order.
            pair.Key.SetParameters(Params.ToArray());
         }

         foreach (var pair in _colors)
         {
            pair.Key.Color = pair.Value.Color;
         }
         foreach (var pair in _lineWidths)
         {
            pair.Key.lineWidth = (int)pair.Value.Value;
         }
         foreach (var pair in _transparencies)
         {
            pair.Key.Transparency = (int)pair.Value.Value;
         }
      }

      /// <summary>
      /// Expands the item that shows the given indicator. The cast to object makes the test
      /// reference equality, and no item expands if the indicator is not listed.
      /// </summary>
      internal void SetIndicator(QueueControl.QueueIndicator queueIndicator)
      {
         foreach (TorlafenListItem item in torlafenList1.Items)
         {
            if (item.Tag == (object)queueIndicator)
               item.Expanded = true;
         }
      }

      protected override void FillParamsInternal()
      {
         // Control comes from the base class, and the cast requires it to be a QueueControl here.
         var qc = (QueueControl)Control;
         // Clearing every map and item first lets this method run again without stale editors from
         // an earlier fill reaching Apply.
         _properties.Clear();
         _colors.Clear();
         _lineWidths.Clear();
         _transparencies.Clear();
         torlafenList1.Items.Clear();
         torlafenList1.OnlyOneItemVisible = true;
         bool isFirst = true;
         foreach (QueueControl.QueueIndicator queueIndicator in qc.ListIndicators)
         {
            // The definition is created only to read the algorithm's parameter names and types.
            var def = new AdsIndicatorDefinition("", queueIndicator.Indicator.Algorithm, null, null);
            // pos is the y offset of the next row. Each row is 25 pixels tall, and each label sits
            // 2 pixels lower than its editor.
            int pos = 5;

            PanelControl pc = new PanelControl();
            pc.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            pc.Dock = DockStyle.Fill;

            var parLst = new List<Control>();
            // Add throws if two queue indicators share the same IndicatorBase instance.
            _properties.Add(queueIndicator.Indicator, parLst);

            int parCounter = 0;
            foreach (var param in def.IndicatorParameters)
            {
               var py = pos;
               var par_type = param._Type;
               if (par_type == enumAllowedTypes.atInt32)
               {
                  var spinEdit = new SpinEdit();
                  spinEdit.Bounds = new Rectangle(80, pos, 60, 20);
                  spinEdit.Value = (int)queueIndicator.Indicator.Parameters[parCounter];
                  spinEdit.Properties.DisplayFormat.FormatString = "n0";
                  spinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
                  spinEdit.Properties.EditFormat.FormatString = "d";
                  spinEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
                  spinEdit.Properties.EditMask = "d";
                  spinEdit.Tag = param._Type;
                  pc.Controls.Add(spinEdit);
                  parLst.Add(spinEdit);
                  pos += 25;
               }
               else
               {
                  // Parameters of any other type get no editor and no label; they are logged and
                  // left out of the list that Apply reads.
                  LogFileManager.AddError("QueueIndicatorPreferences unknown type " + param._Type.ToString(), null, "error");
                  continue;
               }
               
               var le = new LabelControl { Text = param._Name, Location = new Point(10, py + 2) };
               pc.Controls.Add(le);
               parCounter++;
            }

            //lineWidth
            var lwSe = new SpinEdit();
            lwSe.Bounds = new Rectangle(80, pos, 60, 20);
            lwSe.Properties.DisplayFormat.FormatString = "n0";
            lwSe.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            lwSe.Properties.EditFormat.FormatString = "d";
            lwSe.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            lwSe.Properties.EditMask = "d";
            // Line width is limited to 1–30, and transparency below is limited to 1–100.
            lwSe.Properties.MinValue = 1;
            lwSe.Properties.MaxValue = 30;
            lwSe.Value = queueIndicator.lineWidth;
            _lineWidths[queueIndicator] = lwSe;
            pc.Controls.Add(lwSe);
            pc.Controls.Add(new LabelControl { Text = "Толщина", Location = new Point(10, pos + 2) });
            pos += 25;

            //Transparency
            var trSe = new SpinEdit();
            trSe.Bounds = new Rectangle(80, pos, 60, 20);
            trSe.Properties.DisplayFormat.FormatString = "n0";
            trSe.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            trSe.Properties.EditFormat.FormatString = "d";
            trSe.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            trSe.Properties.EditMask = "d";
            trSe.Properties.MinValue = 1;
            trSe.Properties.MaxValue = 100;
            trSe.Value = queueIndicator.Transparency;
            _transparencies[queueIndicator] = trSe;
            pc.Controls.Add(trSe);
            pc.Controls.Add(new LabelControl { Text = "Прозрачность", Location = new Point(10, pos + 2) });
            pos += 25;

            var ce = new ColorEdit();
            ce.Bounds = new Rectangle(80, pos, 150, 20);
            ce.Color = queueIndicator.Color;
            pc.Controls.Add(ce);
            _colors[queueIndicator] = ce;
            pc.Controls.Add(new LabelControl { Text = "Цвет", Location = new Point(10, pos + 2) });
            pos += 25;

            // Example: two integer parameters give rows at 5 and 30, line width at 55,
            // transparency at 80 and color at 105. The panel is then 130 high and the item is
            // requested at 155, the extra 25 matching the list's CollapsedHeight.
            pc.Height = pos;

            var ai = torlafenList1.AddItem(queueIndicator.GetInfo(), pc.Height + 25);
            ai.OnRemove += TorlafenListItemRemove;
            ai.Tag = queueIndicator;
            SubscribeEvents(pc);
            ai.ContainerPanel.Controls.Add(pc);
            // Only the first indicator's item starts expanded.
            if (isFirst)
            {
               isFirst = false;
               ai.Expanded = true;
            }
         }
      }

   }
}
