using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace GUI
{
    public partial class PositionsByMarketBoardControl : TwoRowsControl, IGroupOutsideSelection
    {
        /// <summary> 
        /// Индентификатор выбранного объекта
        /// </summary>
        private int positionIdObject = 0;

        public int PositionIdObject
        {
            /// <summary>
            /// Индентификатор выбранного объекта
            /// </summary>
            get { return positionIdObject; }
            set
            {
                if (positionIdObject != value)
                {
                    // Отписаться перед сменой объекта
                    if (positionIdObject != 0) Engine.Instance.UnsubscribeClientPositions(this, positionIdObject);

                    positionIdObject = value;

                    if (positionIdObject != 0) Engine.Instance.SubscribeClientPositions(this, positionIdObject);

                    UpdateObjectDescriptions();
                }
            }
        }

        /// <summary>
        /// Тип группы привязки
        /// </summary>
        private Core.GridGroupType groupType = 0;

        [SaveInConfig]
        public Core.GridGroupType GroupType
        {
            get { return groupType; }
            set { groupType = value; UpdateAccountLabel(); }
        }

        /// <summary>
        /// Фильтр по идентификатору
        /// </summary>
        private int idGroup = 0;

        [SaveInConfig]
        public int IdGroup
        {
            get { return idGroup; }
            set { idGroup = value; UpdateAccountLabel(); }

        }

        /// <summary>
        /// Коды разделов (используется как индекс)
        /// </summary>
        public Dictionary<int, DataRow> SupportDict = new Dictionary<int, DataRow>();

        [SaveInConfig]
        public Font SymbolFont = new Font("Tahoma", 10);

        [SaveInConfig]
        public Font MarketBoardFont = new Font("Tahoma", 8.25f);

        [SaveInConfig]
        public Color SymbolColor = Color.White;

        [SaveInConfig]
        public Color MakretBoardColor = Color.Gray;

        public PositionsByMarketBoardControl(BaseForm parent) : base(parent)
        {
            InitializeComponent();

            GridControl = gridControl;

            Type = FormType.PositionsByMarketBoard;

            this.dataTable = gridControl.GenerateDataTable(typeof(SELRABEX.Common.DataStructures.ClientSubAccPositionEntity),
        DataTableFields.ByName);

            gridControl.AssignDataTable(typeof(SELRABEX.Common.DataStructures.SubAccountRazdelEntity), this.dataTable);

            if (parent != null) parent.FormCaptionButtonPressed += parent_FormCaptionButtonPressed;
        }

        void parent_FormCaptionButtonPressed(ADCaptionButton button)
        {
            ToolBarAction action = button.Action.Action;

            if ((action == ToolBarAction.BestFitColumns) || (action == ToolBarAction.BestFitColumns))
                gridView.BestFitColumns();
        }

        public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            return new List<ToolBarActionAndData>()
            {
                new ToolBarActionAndData(ToolBarAction.BestFitColumns, null, AdSubMenus.asmUnused)
            };
        }

        /// <summary>
        /// Обновить описания
        /// </summary>
        public void UpdateObjectDescriptions()
        {
            SELRABEX.Common.DataStructures.ObjectEntity obj = Core.DataStorageShared.GetObjectsByIdObject(
                PositionIdObject);

            if (obj != null)
            {
                lSymbolObject.Text = obj.SymbolObject;
                lDescription.Text = obj.DescObject;
            }
            else
            {
                lSymbolObject.Text = PositionIdObject.ToString();
                lDescription.Text = "...";
            }
        }

        /// <summary>
        /// Обновить метку с информацией о счете
        /// </summary>
        public void UpdateAccountLabel()
        {
            if (IdGroup == 0)
            {
                lAccount.Text = "";
                return;
            }

            switch (GroupType)
            {
                default:
                    break;

                case Core.GridGroupType.Unused:
                    lAccount.Text = "";
                    break;

                case Core.GridGroupType.Account:
                    lAccount.Text = idGroup.ToString();
                    break;

                case Core.GridGroupType.SubAccount:
                    string s = Core.Helpers.DataStorageSharedHelper.GetCodeBySubAccountId(idGroup, true);
                    lAccount.Text = string.IsNullOrEmpty(s) ? "???" : s;
                    break;

            }
        }

        public override void LinkedGroupChanged(Core.GridGroupType groupType, int IdGroup)
        {
            this.IdGroup = 0;

            this.GroupType = groupType;

            this.IdGroup = IdGroup;
        }

        public override void RefreshControl()
        {
            ApplyFont();

            gridView.OnCalcColumnBestWidth = OnCalcColumnBestWidth;


            base.RefreshControl();
        }

        /// <summary>
        /// Применить настройки шрифта
        /// </summary>
        private void ApplyFont()
        {
            lSymbolObject.Font = SymbolFont;
            lSymbolObject.ForeColor = SymbolColor;

            lAccount.Font = SymbolFont;
            lAccount.ForeColor = SymbolColor;

            lDescription.Font = MarketBoardFont;
            lDescription.ForeColor = MakretBoardColor;

            lDescription.Top = lSymbolObject.Bottom + 4;

            panelControl1.Height = lDescription.Bottom + 3;
        }

        public int GroupInstrument { get; set; }

        public int GroupObject
        {
            get { return positionIdObject; }
            set
            {
                if (positionIdObject == value) return;
                PositionIdObject = value;
            }
        }

        public int GroupSubAccount { get; set; }

        public long GroupNumEDocument { get; set; }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.gridControl = new ADGridControl();
            this.gridView = new ADGridView();
            this.gridBand1 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.СodeDepoAccount = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdRazdel = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.CodeRazdelType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand2 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.TodayPosition = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TodayPositionVolume = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand3 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.PlanPosition = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.PlanPositionVolume = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand7 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.TomorrowPosition = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TomorrowPositionVolume = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand8 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.SpotPosition = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SpotPositionVolume = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand4 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand12 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.IdMarketBoard = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.lDescription = new DevExpress.XtraEditors.LabelControl();
            this.lSymbolObject = new DevExpress.XtraEditors.LabelControl();
            this.lAccount = new DevExpress.XtraEditors.LabelControl();
            this.NameMarketBoard = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 44);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(675, 237);
            this.gridControl.TabIndex = 28;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridView.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridView.Appearance.Row.Options.UseTextOptions = true;
            this.gridView.Appearance.Row.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            this.gridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBand1,
            this.gridBand2,
            this.gridBand3,
            this.gridBand7,
            this.gridBand8,
            this.gridBand4,
            this.gridBand12});
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.IdObject,
            this.IdMarketBoard,
            this.IdRazdel,
            this.TodayPosition,
            this.TodayPositionVolume,
            this.TomorrowPosition,
            this.TomorrowPositionVolume,
            this.SpotPosition,
            this.SpotPositionVolume,
            this.PlanPosition,
            this.PlanPositionVolume,
            this.CodeRazdelType,
            this.СodeDepoAccount});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.GroupFormat = "{1}";
            this.gridView.MinRowHeightCorrection = 0;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsBehavior.ReadOnly = true;
            this.gridView.OptionsHint.ShowCellHints = false;
            this.gridView.OptionsHint.ShowColumnHeaderHints = false;
            this.gridView.OptionsHint.ShowFooterHints = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ColumnAutoWidth = true;
            this.gridView.OptionsView.ShowColumnHeaders = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.ShowHorizontalLine = false;
            //
            // gridBand1
            // 
            this.gridBand1.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand1.Caption = "Место учета";
            this.gridBand1.Columns.Add(this.СodeDepoAccount);
            this.gridBand1.Columns.Add(this.CodeRazdelType);
            this.gridBand1.Name = "gridBand1";
            this.gridBand1.RowCount = 2;
            this.gridBand1.Width = 107;
            // 
            // СodeDepoAccount
            // 
            this.СodeDepoAccount.Caption = "CodeDepoAccount";
            this.СodeDepoAccount.Name = "СodeDepoAccount";
            this.СodeDepoAccount.RowCount = 3;
            this.СodeDepoAccount.Visible = true;
            this.СodeDepoAccount.Width = 107;
            // 
            // IdObject
            // 
            this.IdObject.Caption = "IdObject";
            this.IdObject.Name = "IdObject";
            this.IdObject.OptionsColumn.AllowEdit = false;
            this.IdObject.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // IdRazdel
            // 
            this.IdRazdel.Caption = "IdRazdel";
            this.IdRazdel.Name = "IdRazdel";
            this.IdRazdel.OptionsColumn.AllowEdit = false;
            this.IdRazdel.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // CodeRazdelType
            // 
            this.CodeRazdelType.Caption = "CodeRazdelType";
            this.CodeRazdelType.Name = "CodeRazdelType";
            this.CodeRazdelType.RowCount = 2;
            this.CodeRazdelType.RowIndex = 1;
            this.CodeRazdelType.Visible = true;
            this.CodeRazdelType.Width = 107;
            // 
            // gridBand2
            // 
            this.gridBand2.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand2.Caption = "TOD (T0)";
            this.gridBand2.Columns.Add(this.TodayPosition);
            this.gridBand2.Columns.Add(this.TodayPositionVolume);
            this.gridBand2.Name = "gridBand2";
            this.gridBand2.RowCount = 2;
            this.gridBand2.Width = 107;
            // 
            // TodayPosition
            // 
            this.TodayPosition.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.TodayPosition.AppearanceCell.ForeColor = System.Drawing.Color.Red;
            this.TodayPosition.AppearanceCell.Options.UseForeColor = true;
            this.TodayPosition.Caption = "TodayPosition";
            this.TodayPosition.Name = "TodayPosition";
            this.TodayPosition.OptionsColumn.AllowEdit = false;
            this.TodayPosition.RowCount = 3;
            this.TodayPosition.Visible = true;
            this.TodayPosition.Width = 107;
            // 
            // TodayPositionVolume
            // 
            this.TodayPositionVolume.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.TodayPositionVolume.Caption = "TodayPositionVolume";
            this.TodayPositionVolume.Name = "TodayPositionVolume";
            this.TodayPositionVolume.OptionsColumn.AllowEdit = false;
            this.TodayPositionVolume.RowCount = 2;
            this.TodayPositionVolume.RowIndex = 1;
            this.TodayPositionVolume.Visible = true;
            this.TodayPositionVolume.Width = 107;
            // 
            // gridBand3
            // 
            this.gridBand3.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand3.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand3.Caption = "План";
            this.gridBand3.Columns.Add(this.PlanPosition);
            this.gridBand3.Columns.Add(this.PlanPositionVolume);
            this.gridBand3.Name = "gridBand3";
            this.gridBand3.RowCount = 2;
            this.gridBand3.Width = 75;
            // 
            // PlanPosition
            // 
            this.PlanPosition.Caption = "PlanPosition";
            this.PlanPosition.Name = "PlanPosition";
            this.PlanPosition.RowCount = 3;
            this.PlanPosition.Visible = true;
            // 
            // PlanPositionVolume
            // 
            this.PlanPositionVolume.Caption = "PlanPositionVolume";
            this.PlanPositionVolume.Name = "PlanPositionVolume";
            this.PlanPositionVolume.RowCount = 2;
            this.PlanPositionVolume.RowIndex = 1;
            this.PlanPositionVolume.Visible = true;
            // 
            // gridBand7
            // 
            this.gridBand7.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand7.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand7.Caption = "TOM (T+1)";
            this.gridBand7.Columns.Add(this.TomorrowPosition);
            this.gridBand7.Columns.Add(this.TomorrowPositionVolume);
            this.gridBand7.Name = "gridBand7";
            this.gridBand7.RowCount = 2;
            this.gridBand7.Width = 115;
            // 
            // TomorrowPosition
            // 
            this.TomorrowPosition.Caption = "TomorrowPosition";
            this.TomorrowPosition.Name = "TomorrowPosition";
            this.TomorrowPosition.OptionsColumn.AllowEdit = false;
            this.TomorrowPosition.RowCount = 3;
            this.TomorrowPosition.Visible = true;
            this.TomorrowPosition.Width = 115;
            // 
            // TomorrowPositionVolume
            // 
            this.TomorrowPositionVolume.Caption = "TomorrowPositionVolume";
            this.TomorrowPositionVolume.Name = "TomorrowPositionVolume";
            this.TomorrowPositionVolume.OptionsColumn.AllowEdit = false;
            this.TomorrowPositionVolume.RowCount = 2;
            this.TomorrowPositionVolume.RowIndex = 1;
            this.TomorrowPositionVolume.Visible = true;
            this.TomorrowPositionVolume.Width = 115;
            // 
            // gridBand8
            // 
            this.gridBand8.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand8.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand8.Caption = "SPOT (T+2)";
            this.gridBand8.Columns.Add(this.SpotPosition);
            this.gridBand8.Columns.Add(this.SpotPositionVolume);
            this.gridBand8.Name = "gridBand8";
            this.gridBand8.RowCount = 2;
            this.gridBand8.Width = 107;
            // 
            // SpotPosition
            // 
            this.SpotPosition.Caption = "SpotPosition";
            this.SpotPosition.Name = "SpotPosition";
            this.SpotPosition.OptionsColumn.AllowEdit = false;
            this.SpotPosition.RowCount = 3;
            this.SpotPosition.Visible = true;
            this.SpotPosition.Width = 107;
            // 
            // SpotPositionVolume
            // 
            this.SpotPositionVolume.Caption = "SpotPositionVolume";
            this.SpotPositionVolume.Name = "SpotPositionVolume";
            this.SpotPositionVolume.OptionsColumn.AllowEdit = false;
            this.SpotPositionVolume.OptionsColumn.ShowInCustomizationForm = false;
            this.SpotPositionVolume.RowCount = 2;
            this.SpotPositionVolume.RowIndex = 1;
            this.SpotPositionVolume.Visible = true;
            this.SpotPositionVolume.Width = 107;
            // 
            // gridBand4
            // 
            this.gridBand4.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand4.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand4.Caption = "FWN (T+N)";
            this.gridBand4.Name = "gridBand4";
            this.gridBand4.RowCount = 2;
            this.gridBand4.Width = 107;
            // 
            // gridBand12
            // 
            this.gridBand12.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand12.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand12.Caption = "Репо\n(СВОП)";
            this.gridBand12.Name = "gridBand12";
            this.gridBand12.RowCount = 2;
            this.gridBand12.Width = 112;
            // 
            // IdMarketBoard
            // 
            this.IdMarketBoard.Caption = "IdMarketBoard";
            this.IdMarketBoard.Name = "IdMarketBoard";
            this.IdMarketBoard.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.lDescription);
            this.panelControl1.Controls.Add(this.lSymbolObject);
            this.panelControl1.Controls.Add(this.lAccount);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(675, 44);
            this.panelControl1.TabIndex = 29;
            // 
            // lDescription
            // 
            this.lDescription.Location = new System.Drawing.Point(5, 25);
            this.lDescription.Name = "lDescription";
            this.lDescription.Size = new System.Drawing.Size(49, 13);
            this.lDescription.TabIndex = 2;
            this.lDescription.Text = "Описание";
            // 
            // lSymbolObject
            // 
            this.lSymbolObject.Location = new System.Drawing.Point(5, 5);
            this.lSymbolObject.Name = "lSymbolObject";
            this.lSymbolObject.Size = new System.Drawing.Size(60, 13);
            this.lSymbolObject.TabIndex = 0;
            this.lSymbolObject.Text = "Инструмент";
            // 
            // lAccount
            // 
            this.lAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lAccount.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.lAccount.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lAccount.Location = new System.Drawing.Point(5, 5);
            this.lAccount.Name = "lAccount";
            this.lAccount.Size = new System.Drawing.Size(665, 13);
            this.lAccount.TabIndex = 1;
            this.lAccount.Text = "Счет";
            // 
            // NameMarketBoard
            // 
            this.NameMarketBoard.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.NameMarketBoard.AppearanceCell.ForeColor = System.Drawing.Color.Lime;
            this.NameMarketBoard.AppearanceCell.Options.UseForeColor = true;
            this.NameMarketBoard.Caption = "Рынок";
            this.NameMarketBoard.Name = "NameMarketBoard";
            this.NameMarketBoard.OptionsColumn.AllowEdit = false;
            this.NameMarketBoard.RowCount = 2;
            this.NameMarketBoard.Visible = true;
            this.NameMarketBoard.Width = 131;
            // 
            // PositionsByMarketBoardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.panelControl1);
            this.Name = "PositionsByMarketBoardControl";
            this.Size = new System.Drawing.Size(675, 281);
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal ADGridControl gridControl;
        internal ADGridView gridView;
        internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdObject;
        internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdRazdel;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TomorrowPositionVolume;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TodayPosition;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TomorrowPosition;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SpotPosition;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TodayPositionVolume;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdMarketBoard;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SpotPositionVolume;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PlanPosition;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PlanPositionVolume;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.LabelControl lDescription;
        private DevExpress.XtraEditors.LabelControl lAccount;
        private DevExpress.XtraEditors.LabelControl lSymbolObject;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NameMarketBoard;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn CodeRazdelType;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn СodeDepoAccount;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand2;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand3;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand7;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand8;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand4;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand12;
    }
}
