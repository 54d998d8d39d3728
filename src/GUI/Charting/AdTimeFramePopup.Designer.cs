using Administration;
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace GUI.Charting
{
    public class AdTimeFramePopup: DevExpress.XtraBars.PopupControlContainer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		public bool MultiSelection
		{
			set { SetMultiSelection(value); }
			get { return _multiSelection; }
		}

		private PanelControl panelControl;

		private void SetMultiSelection(bool value)
		{
			_multiSelection = value;

			int iGroup = 0;

			if (value)
			{
				foreach (Control c in panelControl.Controls)
				{
					if (c is CheckButton)
						(c as CheckButton).GroupIndex = iGroup++;
				}
			}
			else
			{
				foreach (Control c in panelControl.Controls)
				{
					if (c is CheckButton)
						(c as CheckButton).GroupIndex = iGroup;
				}
			}
		}


		private CheckButton Month;
		private CheckButton Week;
		private CheckButton Day;
		private CheckButton H12;
		private CheckButton H8;
		private CheckButton H6;
		private CheckButton H4;
		private CheckButton H3;
		private CheckButton H2;
		private CheckButton H1;
		private CheckButton M30;
		private CheckButton M20;
		private CheckButton M15;
		private CheckButton M12;
		private CheckButton M10;
		private CheckButton M6;
		private CheckButton M5;
		private CheckButton M4;
		private CheckButton M3;
		private CheckButton M2;
		private CheckButton M1;
		private CheckButton S30;
		private CheckButton S20;
		private CheckButton S15;
		private CheckButton S12;
		private CheckButton S10;
		private CheckButton S6;
		private CheckButton S5;
		private CheckButton S4;
		private CheckButton S3;
		private CheckButton S2;
		private CheckButton S1;
		private bool _multiSelection;
		public System.Collections.Generic.List<ToolBarAction> ControlValues;
		
		public AdTimeFramePopup()
		{
			this.InitializeComponent();
			ControlValues = new System.Collections.Generic.List<ToolBarAction>();
		}

		private CheckButton GetButton(int frame)
		{
			CheckButton result = null;
			foreach (Control c in panelControl.Controls)
			{
				if (c is CheckButton && (int)(c as CheckButton).Tag == frame)
				{
					result = (c as CheckButton);
					break;
				}
			}

			return result;
		}

		private void CheckAll(bool check)
		{
			foreach (Control c in panelControl.Controls)
			{
				if (c is CheckButton)
				{
					(c as CheckButton).Checked = check;
				}
			}
		}

		protected override void OnPopup()
		{

			if (MultiSelection)
			{
				System.Collections.Generic.List<ToolBarAction> values = new System.Collections.Generic.List<ToolBarAction>(ControlValues);
				CheckAll(false);

				foreach (ToolBarAction item in values)
				{
					CheckButton c = GetButton((int)item);
					if (c != null)
					{
						c.Checked = true;
					}
				}
			}

			if (OnShowPopup != null)
				OnShowPopup(this, new EventArgs());

			base.OnPopup();
		}

		public event TimeFrameSelectedHandler OnTimeFrameSelected;
		public event EventHandler OnShowPopup;

		

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			this.components = new System.ComponentModel.Container();
			this.panelControl = new DevExpress.XtraEditors.PanelControl();
			this.Month = new DevExpress.XtraEditors.CheckButton();
			this.Week = new DevExpress.XtraEditors.CheckButton();
			this.Day = new DevExpress.XtraEditors.CheckButton();
			this.H12 = new DevExpress.XtraEditors.CheckButton();
			this.H8 = new DevExpress.XtraEditors.CheckButton();
			this.H6 = new DevExpress.XtraEditors.CheckButton();
			this.H4 = new DevExpress.XtraEditors.CheckButton();
			this.H3 = new DevExpress.XtraEditors.CheckButton();
			this.H2 = new DevExpress.XtraEditors.CheckButton();
			this.H1 = new DevExpress.XtraEditors.CheckButton();
			this.M30 = new DevExpress.XtraEditors.CheckButton();
			this.M20 = new DevExpress.XtraEditors.CheckButton();
			this.M15 = new DevExpress.XtraEditors.CheckButton();
			this.M12 = new DevExpress.XtraEditors.CheckButton();
			this.M10 = new DevExpress.XtraEditors.CheckButton();
			this.M6 = new DevExpress.XtraEditors.CheckButton();
			this.M5 = new DevExpress.XtraEditors.CheckButton();
			this.M4 = new DevExpress.XtraEditors.CheckButton();
			this.M3 = new DevExpress.XtraEditors.CheckButton();
			this.M2 = new DevExpress.XtraEditors.CheckButton();
			this.M1 = new DevExpress.XtraEditors.CheckButton();
			this.S30 = new DevExpress.XtraEditors.CheckButton();
			this.S20 = new DevExpress.XtraEditors.CheckButton();
			this.S15 = new DevExpress.XtraEditors.CheckButton();
			this.S12 = new DevExpress.XtraEditors.CheckButton();
			this.S10 = new DevExpress.XtraEditors.CheckButton();
			this.S6 = new DevExpress.XtraEditors.CheckButton();
			this.S5 = new DevExpress.XtraEditors.CheckButton();
			this.S4 = new DevExpress.XtraEditors.CheckButton();
			this.S3 = new DevExpress.XtraEditors.CheckButton();
			this.S2 = new DevExpress.XtraEditors.CheckButton();
			this.S1 = new DevExpress.XtraEditors.CheckButton();
			((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
			this.panelControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelControl
			// 
			this.panelControl.Controls.Add(this.Month);
			this.panelControl.Controls.Add(this.Week);
			this.panelControl.Controls.Add(this.Day);
			this.panelControl.Controls.Add(this.H12);
			this.panelControl.Controls.Add(this.H8);
			this.panelControl.Controls.Add(this.H6);
			this.panelControl.Controls.Add(this.H4);
			this.panelControl.Controls.Add(this.H3);
			this.panelControl.Controls.Add(this.H2);
			this.panelControl.Controls.Add(this.H1);
			this.panelControl.Controls.Add(this.M30);
			this.panelControl.Controls.Add(this.M20);
			this.panelControl.Controls.Add(this.M15);
			this.panelControl.Controls.Add(this.M12);
			this.panelControl.Controls.Add(this.M10);
			this.panelControl.Controls.Add(this.M6);
			this.panelControl.Controls.Add(this.M5);
			this.panelControl.Controls.Add(this.M4);
			this.panelControl.Controls.Add(this.M3);
			this.panelControl.Controls.Add(this.M2);
			this.panelControl.Controls.Add(this.M1);
			this.panelControl.Controls.Add(this.S30);
			this.panelControl.Controls.Add(this.S20);
			this.panelControl.Controls.Add(this.S15);
			this.panelControl.Controls.Add(this.S12);
			this.panelControl.Controls.Add(this.S10);
			this.panelControl.Controls.Add(this.S6);
			this.panelControl.Controls.Add(this.S5);
			this.panelControl.Controls.Add(this.S4);
			this.panelControl.Controls.Add(this.S3);
			this.panelControl.Controls.Add(this.S2);
			this.panelControl.Controls.Add(this.S1);
			this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl.Location = new System.Drawing.Point(0, 0);
			this.panelControl.Name = "panelControl";
			this.panelControl.Size = new System.Drawing.Size(181, 250);
			this.panelControl.TabIndex = 0;
			// 
			// Month
			// 
			this.Month.Location = new System.Drawing.Point(138, 49);
			this.Month.Name = "Month";
			this.Month.Size = new System.Drawing.Size(40, 20);
			this.Month.TabIndex = 58;
			this.Month.Tag = 43200;
			this.Month.Text = "Month";
			// 
			// Week
			// 
			this.Week.Location = new System.Drawing.Point(138, 27);
			this.Week.Name = "Week";
			this.Week.Size = new System.Drawing.Size(40, 20);
			this.Week.TabIndex = 59;
			this.Week.Tag = 10080;
			this.Week.Text = "Week";
			// 
			// Day
			// 
			this.Day.Location = new System.Drawing.Point(138, 5);
			this.Day.Name = "Day";
			this.Day.Size = new System.Drawing.Size(40, 20);
			this.Day.TabIndex = 57;
			this.Day.Tag = 1440;
			this.Day.Text = "Day";
			// 
			// H12
			// 
			this.H12.Location = new System.Drawing.Point(93, 137);
			this.H12.Name = "H12";
			this.H12.Size = new System.Drawing.Size(40, 20);
			this.H12.TabIndex = 56;
			this.H12.Tag = ToolBarAction.Chart12hour;
			this.H12.Text = "H12";
			// 
			// H8
			// 
			this.H8.Location = new System.Drawing.Point(93, 115);
			this.H8.Name = "H8";
			this.H8.Size = new System.Drawing.Size(40, 20);
			this.H8.TabIndex = 55;
			this.H8.Tag = ToolBarAction.Chart8hour;
			this.H8.Text = "H8";
			// 
			// H6
			// 
			this.H6.Location = new System.Drawing.Point(93, 93);
			this.H6.Name = "H6";
			this.H6.Size = new System.Drawing.Size(40, 20);
			this.H6.TabIndex = 54;
			this.H6.Tag = ToolBarAction.Chart6hour;
			this.H6.Text = "H6";
			// 
			// H4
			// 
			this.H4.Location = new System.Drawing.Point(93, 71);
			this.H4.Name = "H4";
			this.H4.Size = new System.Drawing.Size(40, 20);
			this.H4.TabIndex = 52;
			this.H4.Tag = ToolBarAction.Chart4hour;
			this.H4.Text = "H4";
			// 
			// H3
			// 
			this.H3.Location = new System.Drawing.Point(93, 49);
			this.H3.Name = "H3";
			this.H3.Size = new System.Drawing.Size(40, 20);
			this.H3.TabIndex = 51;
			this.H3.Tag = ToolBarAction.Chart3hour;
			this.H3.Text = "H3";
			// 
			// H2
			// 
			this.H2.Location = new System.Drawing.Point(93, 27);
			this.H2.Name = "H2";
			this.H2.Size = new System.Drawing.Size(40, 20);
			this.H2.TabIndex = 53;
			this.H2.Tag = ToolBarAction.Chart2hour;
			this.H2.Text = "H2";
			// 
			// H1
			// 
			this.H1.Location = new System.Drawing.Point(93, 5);
			this.H1.Name = "H1";
			this.H1.Size = new System.Drawing.Size(40, 20);
			this.H1.TabIndex = 50;
			this.H1.Tag = ToolBarAction.Chart1hour;
			this.H1.Text = "H1";
			// 
			// M30
			// 
			this.M30.Location = new System.Drawing.Point(48, 225);
			this.M30.Name = "M30";
			this.M30.Size = new System.Drawing.Size(40, 20);
			this.M30.TabIndex = 42;
			this.M30.Tag = ToolBarAction.Chart30min;
			this.M30.Text = "M30";
			// 
			// M20
			// 
			this.M20.Location = new System.Drawing.Point(48, 203);
			this.M20.Name = "M20";
			this.M20.Size = new System.Drawing.Size(40, 20);
			this.M20.TabIndex = 46;
			this.M20.Tag = ToolBarAction.Chart20min;
			this.M20.Text = "M20";
			// 
			// M15
			// 
			this.M15.Location = new System.Drawing.Point(48, 181);
			this.M15.Name = "M15";
			this.M15.Size = new System.Drawing.Size(40, 20);
			this.M15.TabIndex = 45;
			this.M15.Tag = ToolBarAction.Chart15min;
			this.M15.Text = "M15";
			// 
			// M12
			// 
			this.M12.Location = new System.Drawing.Point(48, 159);
			this.M12.Name = "M12";
			this.M12.Size = new System.Drawing.Size(40, 20);
			this.M12.TabIndex = 49;
			this.M12.Tag = ToolBarAction.Chart12min;
			this.M12.Text = "M12";
			// 
			// M10
			// 
			this.M10.Location = new System.Drawing.Point(48, 137);
			this.M10.Name = "M10";
			this.M10.Size = new System.Drawing.Size(40, 20);
			this.M10.TabIndex = 48;
			this.M10.Tag = ToolBarAction.Chart10min;
			this.M10.Text = "M10";
			// 
			// M6
			// 
			this.M6.Location = new System.Drawing.Point(48, 115);
			this.M6.Name = "M6";
			this.M6.Size = new System.Drawing.Size(40, 20);
			this.M6.TabIndex = 44;
			this.M6.Tag = ToolBarAction.Chart6min;
			this.M6.Text = "M6";
			// 
			// M5
			// 
			this.M5.Location = new System.Drawing.Point(48, 93);
			this.M5.Name = "M5";
			this.M5.Size = new System.Drawing.Size(40, 20);
			this.M5.TabIndex = 47;
			this.M5.Tag = ToolBarAction.Chart5min;
			this.M5.Text = "M5";
			// 
			// M4
			// 
			this.M4.Location = new System.Drawing.Point(48, 71);
			this.M4.Name = "M4";
			this.M4.Size = new System.Drawing.Size(40, 20);
			this.M4.TabIndex = 41;
			this.M4.Tag = ToolBarAction.Chart4min;
			this.M4.Text = "M4";
			// 
			// M3
			// 
			this.M3.Location = new System.Drawing.Point(48, 49);
			this.M3.Name = "M3";
			this.M3.Size = new System.Drawing.Size(40, 20);
			this.M3.TabIndex = 40;
			this.M3.Tag = ToolBarAction.Chart3min;
			this.M3.Text = "M3";
			// 
			// M2
			// 
			this.M2.Location = new System.Drawing.Point(48, 27);
			this.M2.Name = "M2";
			this.M2.Size = new System.Drawing.Size(40, 20);
			this.M2.TabIndex = 43;
			this.M2.Tag = ToolBarAction.Chart2min;
			this.M2.Text = "M2";
			// 
			// M1
			// 
			this.M1.Location = new System.Drawing.Point(48, 5);
			this.M1.Name = "M1";
			this.M1.Size = new System.Drawing.Size(40, 20);
			this.M1.TabIndex = 39;
			this.M1.Tag = ToolBarAction.Chart1min;
			this.M1.Text = "M1";
			// 
			// S30
			// 
			this.S30.Location = new System.Drawing.Point(3, 225);
			this.S30.Name = "S30";
			this.S30.Size = new System.Drawing.Size(40, 20);
			this.S30.TabIndex = 30;
			this.S30.Tag = ToolBarAction.Chart30sec;
			this.S30.Text = "S30";
			// 
			// S20
			// 
			this.S20.Location = new System.Drawing.Point(3, 203);
			this.S20.Name = "S20";
			this.S20.Size = new System.Drawing.Size(40, 20);
			this.S20.TabIndex = 32;
			this.S20.Tag = ToolBarAction.Chart20sec;
			this.S20.Text = "S20";
			// 
			// S15
			// 
			this.S15.Location = new System.Drawing.Point(3, 181);
			this.S15.Name = "S15";
			this.S15.Size = new System.Drawing.Size(40, 20);
			this.S15.TabIndex = 31;
			this.S15.Tag = ToolBarAction.Chart15sec;
			this.S15.Text = "S15";
			// 
			// S12
			// 
			this.S12.Location = new System.Drawing.Point(3, 159);
			this.S12.Name = "S12";
			this.S12.Size = new System.Drawing.Size(40, 20);
			this.S12.TabIndex = 38;
			this.S12.Tag = ToolBarAction.Chart12sec;
			this.S12.Text = "S12";
			// 
			// S10
			// 
			this.S10.Location = new System.Drawing.Point(3, 137);
			this.S10.Name = "S10";
			this.S10.Size = new System.Drawing.Size(40, 20);
			this.S10.TabIndex = 37;
			this.S10.Tag = ToolBarAction.Chart10sec;
			this.S10.Text = "S10";
			// 
			// S6
			// 
			this.S6.Location = new System.Drawing.Point(3, 115);
			this.S6.Name = "S6";
			this.S6.Size = new System.Drawing.Size(40, 20);
			this.S6.TabIndex = 29;
			this.S6.Tag = ToolBarAction.Chart6sec;
			this.S6.Text = "S6";
			// 
			// S5
			// 
			this.S5.Location = new System.Drawing.Point(3, 93);
			this.S5.Name = "S5";
			this.S5.Size = new System.Drawing.Size(40, 20);
			this.S5.TabIndex = 36;
			this.S5.Tag = ToolBarAction.Chart5sec;
			this.S5.Text = "S5";
			// 
			// S4
			// 
			this.S4.Location = new System.Drawing.Point(3, 71);
			this.S4.Name = "S4";
			this.S4.Size = new System.Drawing.Size(40, 20);
			this.S4.TabIndex = 35;
			this.S4.Tag = ToolBarAction.Chart4sec;
			this.S4.Text = "S4";
			// 
			// S3
			// 
			this.S3.Location = new System.Drawing.Point(3, 49);
			this.S3.Name = "S3";
			this.S3.Size = new System.Drawing.Size(40, 20);
			this.S3.TabIndex = 33;
			this.S3.Tag = ToolBarAction.Chart3sec;
			this.S3.Text = "S3";
			// 
			// S2
			// 
			this.S2.Location = new System.Drawing.Point(3, 27);
			this.S2.Name = "S2";
			this.S2.Size = new System.Drawing.Size(40, 20);
			this.S2.TabIndex = 34;
			this.S2.Tag = ToolBarAction.Chart2sec;
			this.S2.Text = "S2";
			// 
			// S1
			// 
			this.S1.Location = new System.Drawing.Point(3, 5);
			this.S1.Name = "S1";
			this.S1.Size = new System.Drawing.Size(40, 20);
			this.S1.TabIndex = 28;
			this.S1.Tag = ToolBarAction.Chart1sec;
			this.S1.Text = "S1";
			// 
			// adTimeFramePopup1
			// 
			this.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Appearance.Options.UseFont = true;
			this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.Controls.Add(this.panelControl);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "adTimeFramePopup1";
			this.Size = new System.Drawing.Size(181, 250);
			this.TabIndex = 0;
			this.Visible = false;
			this.Controls.SetChildIndex(this.panelControl, 0);

			foreach (Control c in panelControl.Controls)
			{
				if (c is CheckButton)
				{
					(c as CheckButton).GroupIndex = 0;
					ToolBarAction ta = (ToolBarAction)((CheckButton)c).Tag;
					ToolbarActionAttribute att = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(ta);
					if (att != null)
					{
						((CheckButton)c).ToolTip = att.FullName;
					}
					((CheckButton)c).ShowToolTips = true;
					(c as CheckButton).CheckedChanged += new System.EventHandler(this.CheckedChanged);
					((CheckButton)c).Click += AdTimeFramePopup_Click;
				}
			}

			((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
			this.panelControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void AdTimeFramePopup_Click(object sender, EventArgs e)
		{
			if (!MultiSelection && (sender as CheckButton).Checked)
			{
				HidePopup();
			}
		}

		private void CheckedChanged(object sender, EventArgs e)
		{
			if ((sender as CheckButton).Checked)
			{
				if (!MultiSelection)
				{
					foreach (Control c in panelControl.Controls)
					{
						if (c is CheckButton)
						{
							if (c != sender)
								(c as CheckButton).Checked = false;
						}
					}

					Selected = (sender as CheckButton);

					if (OnTimeFrameSelected != null)
						OnTimeFrameSelected(GetTimeFrame());
				}
				else
				{
					if (!ControlValues.Contains((ToolBarAction)((CheckButton)sender).Tag))
						ControlValues.Add((ToolBarAction)((CheckButton)sender).Tag);
				}

				if (!MultiSelection)
					this.HidePopup();
			}
			else
			{
				if (MultiSelection)
				{
					if (ControlValues.Contains((ToolBarAction)((CheckButton)sender).Tag))
						ControlValues.Remove((ToolBarAction)((CheckButton)sender).Tag);
				}
			}
		}


		public int TimeFrame
		{
			set { SetTimeFrame(value); }
			get { return GetTimeFrame(); }
		}
		private CheckButton Selected;
		private void SetTimeFrame(int value)
		{
			foreach (Control c in panelControl.Controls)
			{
				if (c is CheckButton)
				{
					(c as CheckButton).Checked = ((ToolBarAction)((CheckButton)c).Tag) == (ToolBarAction)value;
				}
			}
		}

		private int GetTimeFrame()
		{
			if (Selected == null) return int.MinValue;

			return (int)Selected.Tag;
		}


		#endregion
	}
}
