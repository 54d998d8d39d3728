namespace GUI
{
	partial class PositionsControl
	{
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionsControl));
            this.gridControl = new ADGridControl();
            this.gridView = new ADGridView();
            this.Instructions = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.btnKillPosition = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.btnRevers = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.btnDouble = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.CodeSubAccount = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NameBalanceGroup = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SymbolObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NameRazdelType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TorgPos = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.UchPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TorgPosUch = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Price = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TorgPosRur = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TorgPosRurForBalance = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TorgPosCostRur = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.BackPosCostRur = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TurnoverQuantity = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TurnoverRur = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.LongOrders = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.PlanLong = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ShortOrders = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.PlanShort = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NPL = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NPLPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.PrevQuote = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.BackPosRur = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DailyPL = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DailyPLtoMarketCurPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IsRur = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TrnIn = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.TrnOut = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.btnKillBuy = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.btnKillSell = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.AssetsPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.YieldValue = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.MatDate = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NextCoupon = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NameObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DescObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.PriceStep = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Account = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SubAccount = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SubAccNalPos = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DailyBuylVolume = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DailySellVolume = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DailyBuylQuantity = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DailySellQuantity = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.VariationMargin = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.LongPositionLiquidRur = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IsMoney = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Lot = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdRazdelType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdSubAccount = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdFiBalance = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.BackPos = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.PSTNKD = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NKD = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DailyPLPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.MarketCurSymbol = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.MarketPriceSymbol = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.popupMenuGrouping = new DevExpress.XtraBars.PopupMenu(this.components);
            this.bciGroupNone = new DevExpress.XtraBars.BarCheckItem();
            this.bciGroupByAccount = new DevExpress.XtraBars.BarCheckItem();
            this.bciGroupBySybaccount = new DevExpress.XtraBars.BarCheckItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl = new DevExpress.XtraEditors.PanelControl();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            this.БэкОфис = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand17 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand10 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand11 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand18 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand15 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand1 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand12 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand2 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand3 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand14 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand7 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand8 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand5 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand19 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand6 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand4 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand16 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand9 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBandAssetsPercent = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBandDailyPLPercent = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuGrouping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).BeginInit();
            this.xtraTabControl.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(1008, 364);
            this.gridControl.Load += new System.EventHandler(this.gridControl_Load);
            this.gridControl.TabIndex = 4;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridView.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridView.Appearance.Row.Options.UseTextOptions = true;
            this.gridView.Appearance.Row.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            this.gridView.AutoScrollDirection = ADAutoScrollDirection.Ascending;
            this.gridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.БэкОфис,
            this.gridBand17,
            this.gridBand10,
            this.gridBand11,
            this.gridBand18,
            this.gridBand15,
            this.gridBand1,
            this.gridBand12,
            this.gridBand2,
            this.gridBand3,
            this.gridBand14,
            this.gridBand7,
            this.gridBand8,
            this.gridBand5,
            this.gridBand19,
            this.gridBand6,
            this.gridBand4,
            this.gridBand16,
            this.gridBand9,
            this.gridBandAssetsPercent,
            this.gridBandDailyPLPercent});
            this.gridView.CellPaddingLeft = 0;
            this.gridView.CellPaddingRight = 0;
            this.gridView.ColumnHeadersActive = false;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.MarketCurSymbol,
            this.MarketPriceSymbol,
            this.IdObject,
            this.CodeSubAccount,
            this.NameObject,
            this.SymbolObject,
            this.DescObject,
            this.UchPrice,
            this.TorgPosUch,
            this.Price,
            this.PriceStep,
            this.NPL,
            this.NPLPercent,
            this.Account,
            this.SubAccount,
            this.DailyPL,
            this.SubAccNalPos,
            this.PlanLong,
            this.PlanShort,
            this.LongOrders,
            this.ShortOrders,
            this.btnKillBuy,
            this.btnKillSell,
            this.btnKillPosition,
            this.btnRevers,
            this.btnDouble,
            this.DailyBuylVolume,
            this.DailySellVolume,
            this.DailyBuylQuantity,
            this.DailySellQuantity,
            this.TurnoverQuantity,
            this.TurnoverRur,
            this.VariationMargin,
            this.NameBalanceGroup,
            this.TorgPos,
            this.TorgPosRur,
            this.TorgPosRurForBalance,
            this.TorgPosCostRur,
            this.BackPosCostRur,
            this.LongPositionLiquidRur,
            this.Instructions,
            this.IsMoney,
            this.NameRazdelType,
            this.Lot,
            this.IdRazdelType,
            this.IdSubAccount,
            this.IdFiBalance,
            this.IsRur,
            this.BackPos,
            this.BackPosRur,
            this.PrevQuote,
            this.PSTNKD,
            this.NKD,
            this.TrnIn,
            this.TrnOut,
            this.AssetsPercent,
            this.YieldValue,
            this.MatDate,
            this.NextCoupon,
            this.DailyPLtoMarketCurPrice,
            this.DailyPLPercent});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.GroupFormat = "{1}";
            this.gridView.MinRowHeightCorrection = 0;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsBehavior.ReadOnly = true;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsHint.ShowCellHints = false;
            this.gridView.OptionsHint.ShowColumnHeaderHints = false;
            this.gridView.OptionsHint.ShowFooterHints = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridView.OptionsView.ShowBands = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.ShowHorizontalLine = false;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.CodeSubAccount, DevExpress.Data.ColumnSortOrder.Descending),
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.IsRur, DevExpress.Data.ColumnSortOrder.Ascending),
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.SymbolObject, DevExpress.Data.ColumnSortOrder.Descending)});
            this.gridView.StretchBandRows = false;
            this.gridView.CustomDrawGroupRow += new DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventHandler(this.gridView_CustomDrawGroupRow);
            this.gridView.MouseLeave += new System.EventHandler(this.gridView_MouseLeave);
            this.gridView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.gridView_CustomColumnSort);
            // 
            // Instructions
            // 
            this.Instructions.AppearanceCell.Options.UseTextOptions = true;
            this.Instructions.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Instructions.AppearanceHeader.Options.UseTextOptions = true;
            this.Instructions.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Instructions.Caption = "Instructions";
            this.Instructions.MinWidth = 16;
            this.Instructions.Name = "Instructions";
            this.Instructions.OptionsColumn.AllowSize = false;
            this.Instructions.OptionsColumn.FixedWidth = true;
            this.Instructions.OptionsColumn.ShowCaption = false;
            this.Instructions.OptionsColumn.ShowInCustomizationForm = false;
            this.Instructions.OptionsColumn.ShowInExpressionEditor = false;
            this.Instructions.OptionsFilter.AllowAutoFilter = false;
            this.Instructions.OptionsFilter.AllowFilter = false;
            this.Instructions.RowCount = 5;
            this.Instructions.Visible = true;
            this.Instructions.Width = 16;
            // 
            // btnKillPosition
            // 
            this.btnKillPosition.Caption = "btnKillPosition";
            this.btnKillPosition.Name = "btnKillPosition";
            this.btnKillPosition.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.btnKillPosition.OptionsColumn.AllowSize = false;
            this.btnKillPosition.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.btnKillPosition.OptionsColumn.FixedWidth = true;
            this.btnKillPosition.OptionsColumn.ShowCaption = false;
            this.btnKillPosition.OptionsColumn.ShowInCustomizationForm = false;
            this.btnKillPosition.OptionsColumn.ShowInExpressionEditor = false;
            this.btnKillPosition.OptionsFilter.AllowAutoFilter = false;
            this.btnKillPosition.OptionsFilter.AllowFilter = false;
            this.btnKillPosition.RowCount = 5;
            this.btnKillPosition.Visible = true;
            this.btnKillPosition.Width = 35;
            // 
            // btnRevers
            // 
            this.btnRevers.Caption = "btnRevers";
            this.btnRevers.Name = "btnRevers";
            this.btnRevers.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.btnRevers.OptionsColumn.AllowSize = false;
            this.btnRevers.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.btnRevers.OptionsColumn.FixedWidth = true;
            this.btnRevers.OptionsColumn.ShowCaption = false;
            this.btnRevers.OptionsColumn.ShowInCustomizationForm = false;
            this.btnRevers.OptionsColumn.ShowInExpressionEditor = false;
            this.btnRevers.OptionsFilter.AllowAutoFilter = false;
            this.btnRevers.OptionsFilter.AllowFilter = false;
            this.btnRevers.RowCount = 5;
            this.btnRevers.Visible = true;
            // 
            // btnDouble
            // 
            this.btnDouble.Caption = "btnDouble";
            this.btnDouble.Name = "btnDouble";
            this.btnDouble.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.btnDouble.OptionsColumn.AllowSize = false;
            this.btnDouble.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.btnDouble.OptionsColumn.FixedWidth = true;
            this.btnDouble.OptionsColumn.ShowCaption = false;
            this.btnDouble.OptionsColumn.ShowInCustomizationForm = false;
            this.btnDouble.OptionsColumn.ShowInExpressionEditor = false;
            this.btnDouble.OptionsFilter.AllowAutoFilter = false;
            this.btnDouble.OptionsFilter.AllowFilter = false;
            this.btnDouble.RowCount = 5;
            this.btnDouble.Visible = true;
            // 
            // CodeSubAccount
            // 
            this.CodeSubAccount.AppearanceCell.Options.UseTextOptions = true;
            this.CodeSubAccount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.CodeSubAccount.AppearanceHeader.Options.UseTextOptions = true;
            this.CodeSubAccount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.CodeSubAccount.Caption = "Субсчет";
            this.CodeSubAccount.Name = CodeSubAccountColumnName;
            this.CodeSubAccount.OptionsColumn.AllowEdit = false;
            this.CodeSubAccount.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.CodeSubAccount.RowCount = 3;
            this.CodeSubAccount.Visible = true;
            this.CodeSubAccount.Width = 74;
            // 
            // NameBalanceGroup
            // 
            this.NameBalanceGroup.AppearanceCell.Options.UseTextOptions = true;
            this.NameBalanceGroup.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameBalanceGroup.AppearanceHeader.Options.UseTextOptions = true;
            this.NameBalanceGroup.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameBalanceGroup.Caption = "Портфель";
            this.NameBalanceGroup.Name = "NameBalanceGroup";
            this.NameBalanceGroup.RowCount = 2;
            this.NameBalanceGroup.RowIndex = 1;
            this.NameBalanceGroup.Visible = true;
            this.NameBalanceGroup.Width = 74;
            // 
            // SymbolObject
            // 
            this.SymbolObject.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.SymbolObject.AppearanceCell.Options.UseTextOptions = true;
            this.SymbolObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SymbolObject.AppearanceHeader.Options.UseTextOptions = true;
            this.SymbolObject.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SymbolObject.Caption = "Тикер";
            this.SymbolObject.Name = "SymbolObject";
            this.SymbolObject.OptionsColumn.AllowEdit = false;
            this.SymbolObject.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.SymbolObject.RowCount = 3;
            this.SymbolObject.Visible = true;
            // 
            // NameRazdelType
            // 
            this.NameRazdelType.AppearanceCell.Options.UseTextOptions = true;
            this.NameRazdelType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameRazdelType.AppearanceHeader.Options.UseTextOptions = true;
            this.NameRazdelType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameRazdelType.Caption = "Раздел";
            this.NameRazdelType.Name = "NameRazdelType";
            this.NameRazdelType.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.NameRazdelType.RowCount = 2;
            this.NameRazdelType.RowIndex = 1;
            this.NameRazdelType.Visible = true;
            // 
            // TorgPos
            // 
            this.TorgPos.AppearanceCell.Options.UseTextOptions = true;
            this.TorgPos.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPos.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.TorgPos.AppearanceHeader.Options.UseTextOptions = true;
            this.TorgPos.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPos.AutoFillDown = true;
            this.TorgPos.Caption = "Позиция";
            this.TorgPos.Name = "TorgPos";
            this.TorgPos.RowCount = 3;
            this.TorgPos.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.TorgPos.Visible = true;
            this.TorgPos.Width = 55;
            // 
            // UchPrice
            // 
            this.UchPrice.AppearanceCell.Options.UseTextOptions = true;
            this.UchPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.UchPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.UchPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.UchPrice.Caption = "УчЦена";
            this.UchPrice.Name = "UchPrice";
            this.UchPrice.OptionsColumn.AllowEdit = false;
            this.UchPrice.RowCount = 3;
            this.UchPrice.Visible = true;
            this.UchPrice.Width = 84;
            // 
            // TorgPosUch
            // 
            this.TorgPosUch.AppearanceCell.Options.UseTextOptions = true;
            this.TorgPosUch.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPosUch.AppearanceHeader.Options.UseTextOptions = true;
            this.TorgPosUch.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPosUch.Caption = "УчСтоимость";
            this.TorgPosUch.DisplayFormat.FormatString = "n0";
            this.TorgPosUch.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.TorgPosUch.Name = "TorgPosUch";
            this.TorgPosUch.OptionsColumn.AllowEdit = false;
            this.TorgPosUch.RowCount = 2;
            this.TorgPosUch.RowIndex = 1;
            this.TorgPosUch.Visible = true;
            this.TorgPosUch.Width = 84;
            // 
            // Price
            // 
            this.Price.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.Price.AppearanceCell.Options.UseTextOptions = true;
            this.Price.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.Price.AppearanceHeader.Options.UseTextOptions = true;
            this.Price.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.Price.Caption = "Цена";
            this.Price.Name = "Price";
            this.Price.OptionsColumn.AllowEdit = false;
            this.Price.RowCount = 3;
            this.Price.Visible = true;
            this.Price.Width = 55;
            // 
            // TorgPosRur
            // 
            this.TorgPosRur.AppearanceCell.Options.UseTextOptions = true;
            this.TorgPosRur.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPosRur.AppearanceHeader.Options.UseTextOptions = true;
            this.TorgPosRur.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPosRur.Caption = "Стоимость";
            this.TorgPosRur.DisplayFormat.FormatString = "n0";
            this.TorgPosRur.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.TorgPosRur.Name = "TorgPosRur";
            this.TorgPosRur.RowCount = 2;
            this.TorgPosRur.RowIndex = 1;
            this.TorgPosRur.Visible = true;
            this.TorgPosRur.Width = 55;
            // 
            // TorgPosRurForBalance
            // 
            this.TorgPosRurForBalance.AppearanceCell.Options.UseTextOptions = true;
            this.TorgPosRurForBalance.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPosRurForBalance.AppearanceHeader.Options.UseTextOptions = true;
            this.TorgPosRurForBalance.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPosRurForBalance.Caption = "!TorgPosRurForBalance";
            this.TorgPosRurForBalance.DisplayFormat.FormatString = "n0";
            this.TorgPosRurForBalance.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.TorgPosRurForBalance.Name = "TorgPosRurForBalance";
            this.TorgPosRurForBalance.RowCount = 2;
            this.TorgPosRurForBalance.RowIndex = 1;
            this.TorgPosRurForBalance.Visible = true;
            this.TorgPosRurForBalance.Width = 55;
            this.TorgPosRurForBalance.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // TorgPosCostRur
            // 
            this.TorgPosCostRur.AppearanceCell.Options.UseTextOptions = true;
            this.TorgPosCostRur.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPosCostRur.AppearanceHeader.Options.UseTextOptions = true;
            this.TorgPosCostRur.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TorgPosCostRur.Caption = "!TorgPosCostRur";
            this.TorgPosCostRur.DisplayFormat.FormatString = "n0";
            this.TorgPosCostRur.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.TorgPosCostRur.Name = "TorgPosCostRur";
            this.TorgPosCostRur.RowCount = 2;
            this.TorgPosCostRur.RowIndex = 1;
            this.TorgPosCostRur.Visible = true;
            this.TorgPosCostRur.Width = 55;
            this.TorgPosCostRur.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // BackPosCostRur
            // 
            this.BackPosCostRur.AppearanceCell.Options.UseTextOptions = true;
            this.BackPosCostRur.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.BackPosCostRur.AppearanceHeader.Options.UseTextOptions = true;
            this.BackPosCostRur.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.BackPosCostRur.Caption = "!BackPosCostRur";
            this.BackPosCostRur.DisplayFormat.FormatString = "n0";
            this.BackPosCostRur.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.BackPosCostRur.Name = "BackPosCostRur";
            this.BackPosCostRur.RowCount = 2;
            this.BackPosCostRur.RowIndex = 1;
            this.BackPosCostRur.Visible = true;
            this.BackPosCostRur.Width = 55;
            this.BackPosCostRur.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // TurnoverQuantity
            // 
            this.TurnoverQuantity.AppearanceCell.Options.UseTextOptions = true;
            this.TurnoverQuantity.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TurnoverQuantity.AppearanceHeader.Options.UseTextOptions = true;
            this.TurnoverQuantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TurnoverQuantity.Caption = "ОборотШт";
            this.TurnoverQuantity.Name = "TurnoverQuantity";
            this.TurnoverQuantity.RowCount = 3;
            this.TurnoverQuantity.Visible = true;
            this.TurnoverQuantity.Width = 53;
            // 
            // TurnoverRur
            // 
            this.TurnoverRur.AppearanceCell.Options.UseTextOptions = true;
            this.TurnoverRur.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TurnoverRur.AppearanceHeader.Options.UseTextOptions = true;
            this.TurnoverRur.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TurnoverRur.Caption = "ОборотРуб";
            this.TurnoverRur.DisplayFormat.FormatString = "n0";
            this.TurnoverRur.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.TurnoverRur.Name = "TurnoverRur";
            this.TurnoverRur.RowCount = 2;
            this.TurnoverRur.RowIndex = 1;
            this.TurnoverRur.Visible = true;
            this.TurnoverRur.Width = 53;
            // 
            // LongOrders
            // 
            this.LongOrders.AppearanceCell.Options.UseTextOptions = true;
            this.LongOrders.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.LongOrders.AppearanceHeader.Options.UseTextOptions = true;
            this.LongOrders.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.LongOrders.Caption = "НаПок";
            this.LongOrders.Name = "LongOrders";
            this.LongOrders.OptionsColumn.AllowEdit = false;
            this.LongOrders.RowCount = 3;
            this.LongOrders.Visible = true;
            this.LongOrders.Width = 58;
            // 
            // PlanLong
            // 
            this.PlanLong.AppearanceCell.Options.UseTextOptions = true;
            this.PlanLong.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PlanLong.AppearanceHeader.Options.UseTextOptions = true;
            this.PlanLong.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PlanLong.Caption = "НаПокШт";
            this.PlanLong.Name = "PlanLong";
            this.PlanLong.OptionsColumn.AllowEdit = false;
            this.PlanLong.RowCount = 2;
            this.PlanLong.RowIndex = 1;
            this.PlanLong.Visible = true;
            this.PlanLong.Width = 58;
            // 
            // ShortOrders
            // 
            this.ShortOrders.AppearanceCell.Options.UseTextOptions = true;
            this.ShortOrders.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.ShortOrders.AppearanceHeader.Options.UseTextOptions = true;
            this.ShortOrders.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.ShortOrders.Caption = "НаПрод";
            this.ShortOrders.Name = "ShortOrders";
            this.ShortOrders.OptionsColumn.AllowEdit = false;
            this.ShortOrders.RowCount = 3;
            this.ShortOrders.Visible = true;
            this.ShortOrders.Width = 53;
            // 
            // PlanShort
            // 
            this.PlanShort.AppearanceCell.Options.UseTextOptions = true;
            this.PlanShort.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PlanShort.AppearanceHeader.Options.UseTextOptions = true;
            this.PlanShort.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PlanShort.Caption = "НаПродШт";
            this.PlanShort.Name = "PlanShort";
            this.PlanShort.OptionsColumn.AllowEdit = false;
            this.PlanShort.RowCount = 2;
            this.PlanShort.RowIndex = 1;
            this.PlanShort.Visible = true;
            this.PlanShort.Width = 53;
            // 
            // NPL
            // 
            this.NPL.AppearanceCell.Options.UseTextOptions = true;
            this.NPL.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NPL.AppearanceHeader.Options.UseTextOptions = true;
            this.NPL.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NPL.Caption = "НПУ";
            this.NPL.DisplayFormat.FormatString = "n0";
            this.NPL.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.NPL.Name = "NPL";
            this.NPL.OptionsColumn.AllowEdit = false;
            this.NPL.RowCount = 2;
            this.NPL.RowIndex = 1;
            this.NPL.Visible = true;
            this.NPL.Width = 39;
            // 
            // NPLPercent
            // 
            this.NPLPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.NPLPercent.AppearanceCell.Options.UseTextOptions = true;
            this.NPLPercent.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NPLPercent.AppearanceHeader.Options.UseTextOptions = true;
            this.NPLPercent.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NPLPercent.Caption = "НПУ%";
            this.NPLPercent.DisplayFormat.FormatString = "n2";
            this.NPLPercent.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.NPLPercent.Name = "NPLPercent";
            this.NPLPercent.OptionsColumn.AllowEdit = false;
            this.NPLPercent.RowCount = 3;
            this.NPLPercent.Visible = true;
            this.NPLPercent.Width = 39;
            // 
            // PrevQuote
            // 
            this.PrevQuote.AppearanceCell.Options.UseTextOptions = true;
            this.PrevQuote.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PrevQuote.AppearanceHeader.Options.UseTextOptions = true;
            this.PrevQuote.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PrevQuote.Caption = "ВхЦена";
            this.PrevQuote.Name = "PrevQuote";
            this.PrevQuote.RowCount = 3;
            this.PrevQuote.Visible = true;
            // 
            // BackPosRur
            // 
            this.BackPosRur.AppearanceCell.Options.UseTextOptions = true;
            this.BackPosRur.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.BackPosRur.AppearanceHeader.Options.UseTextOptions = true;
            this.BackPosRur.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.BackPosRur.Caption = "ВхСтоимость";
            this.BackPosRur.DisplayFormat.FormatString = "n0";
            this.BackPosRur.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.BackPosRur.Name = "BackPosRur";
            this.BackPosRur.RowCount = 2;
            this.BackPosRur.RowIndex = 1;
            this.BackPosRur.Visible = true;
            // 
            // DailyPL
            // 
            this.DailyPL.AppearanceCell.Options.UseTextOptions = true;
            this.DailyPL.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyPL.AppearanceHeader.Options.UseTextOptions = true;
            this.DailyPL.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyPL.Caption = "ПУ(дн)";
            this.DailyPL.DisplayFormat.FormatString = "n2";
            this.DailyPL.Name = "DailyPL";
            this.DailyPL.OptionsColumn.AllowEdit = false;
            this.DailyPL.RowCount = 3;
            this.DailyPL.Visible = true;
            this.DailyPL.Width = 77;
            // 
            // DailyPLtoMarketCurPrice
            // 
            this.DailyPLtoMarketCurPrice.AppearanceCell.Options.UseTextOptions = true;
            this.DailyPLtoMarketCurPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyPLtoMarketCurPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.DailyPLtoMarketCurPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyPLtoMarketCurPrice.Caption = "!DailyPLtoMarketCurPrice";
            this.DailyPLtoMarketCurPrice.DisplayFormat.FormatString = "n0";
            this.DailyPLtoMarketCurPrice.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DailyPLtoMarketCurPrice.Name = "DailyPLtoMarketCurPrice";
            this.DailyPLtoMarketCurPrice.OptionsColumn.AllowEdit = false;
            this.DailyPLtoMarketCurPrice.RowCount = 3;
            this.DailyPLtoMarketCurPrice.Visible = true;
            this.DailyPLtoMarketCurPrice.Width = 77;
            this.DailyPLtoMarketCurPrice.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // IsRur
            // 
            this.IsRur.AppearanceCell.Options.UseTextOptions = true;
            this.IsRur.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.IsRur.AppearanceHeader.Options.UseTextOptions = true;
            this.IsRur.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.IsRur.Caption = "Деньги";
            this.IsRur.Name = "IsRur";
            this.IsRur.OptionsColumn.ShowInExpressionEditor = false;
            this.IsRur.RowCount = 5;
            this.IsRur.Visible = true;
            // 
            // TrnIn
            // 
            this.TrnIn.AppearanceCell.Options.UseTextOptions = true;
            this.TrnIn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TrnIn.AppearanceHeader.Options.UseTextOptions = true;
            this.TrnIn.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TrnIn.Caption = "Вводы";
            this.TrnIn.DisplayFormat.FormatString = "n2";
            this.TrnIn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.TrnIn.Name = "TrnIn";
            this.TrnIn.RowCount = 3;
            this.TrnIn.Visible = true;
            // 
            // TrnOut
            // 
            this.TrnOut.AppearanceCell.Options.UseTextOptions = true;
            this.TrnOut.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TrnOut.AppearanceHeader.Options.UseTextOptions = true;
            this.TrnOut.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TrnOut.Caption = "Выводы";
            this.TrnOut.DisplayFormat.FormatString = "n2";
            this.TrnOut.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.TrnOut.Name = "TrnOut";
            this.TrnOut.RowCount = 2;
            this.TrnOut.RowIndex = 1;
            this.TrnOut.Visible = true;
            // 
            // btnKillBuy
            // 
            this.btnKillBuy.Caption = "btnKillBuy";
            this.btnKillBuy.Name = "btnKillBuy";
            this.btnKillBuy.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.btnKillBuy.OptionsColumn.AllowSize = false;
            this.btnKillBuy.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.btnKillBuy.OptionsColumn.FixedWidth = true;
            this.btnKillBuy.OptionsColumn.ShowCaption = false;
            this.btnKillBuy.OptionsColumn.ShowInCustomizationForm = false;
            this.btnKillBuy.OptionsColumn.ShowInExpressionEditor = false;
            this.btnKillBuy.OptionsFilter.AllowAutoFilter = false;
            this.btnKillBuy.OptionsFilter.AllowFilter = false;
            this.btnKillBuy.RowCount = 5;
            this.btnKillBuy.Width = 65;
            // 
            // btnKillSell
            // 
            this.btnKillSell.Caption = "btnKillSell";
            this.btnKillSell.Name = "btnKillSell";
            this.btnKillSell.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.btnKillSell.OptionsColumn.AllowSize = false;
            this.btnKillSell.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.btnKillSell.OptionsColumn.FixedWidth = true;
            this.btnKillSell.OptionsColumn.ShowCaption = false;
            this.btnKillSell.OptionsColumn.ShowInCustomizationForm = false;
            this.btnKillSell.OptionsColumn.ShowInExpressionEditor = false;
            this.btnKillSell.OptionsFilter.AllowAutoFilter = false;
            this.btnKillSell.OptionsFilter.AllowFilter = false;
            this.btnKillSell.RowCount = 5;
            // 
            // AssetsPercent
            // 
            this.AssetsPercent.AppearanceCell.Options.UseTextOptions = true;
            this.AssetsPercent.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.AssetsPercent.AppearanceHeader.Options.UseTextOptions = true;
            this.AssetsPercent.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.AssetsPercent.Caption = "Доля активов";
            this.AssetsPercent.Name = "AssetsPercent";
            this.AssetsPercent.OptionsColumn.AllowEdit = false;
            this.AssetsPercent.RowCount = 3;
            this.AssetsPercent.Visible = true;
            this.AssetsPercent.Width = 84;
            this.AssetsPercent.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            // 
            // YieldValue
            // 
            this.YieldValue.AppearanceCell.Options.UseTextOptions = true;
            this.YieldValue.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.YieldValue.AppearanceHeader.Options.UseTextOptions = true;
            this.YieldValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.YieldValue.Caption = "Дох-ть";
            this.YieldValue.Name = "YieldValue";
            this.YieldValue.OptionsColumn.AllowEdit = false;
            this.YieldValue.RowCount = 3;
            this.YieldValue.Visible = true;
            this.YieldValue.Width = 84;
            // 
            // MatDate
            // 
            this.MatDate.AppearanceCell.Options.UseTextOptions = true;
            this.MatDate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.MatDate.AppearanceHeader.Options.UseTextOptions = true;
            this.MatDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.MatDate.Caption = "Погашение";
            this.MatDate.Name = "MatDate";
            this.MatDate.OptionsColumn.AllowEdit = false;
            this.MatDate.RowCount = 3;
            this.MatDate.Visible = true;
            this.MatDate.Width = 84;
            // 
            // NextCoupon
            // 
            this.NextCoupon.AppearanceCell.Options.UseTextOptions = true;
            this.NextCoupon.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NextCoupon.AppearanceHeader.Options.UseTextOptions = true;
            this.NextCoupon.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NextCoupon.Caption = "КупДата";
            this.NextCoupon.Name = "NextCoupon";
            this.NextCoupon.OptionsColumn.AllowEdit = false;
            this.NextCoupon.RowCount = 3;
            this.NextCoupon.Visible = true;
            this.NextCoupon.Width = 84;
            // 
            // IdObject
            // 
            this.IdObject.AppearanceCell.Options.UseTextOptions = true;
            this.IdObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.IdObject.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.IdObject.AppearanceHeader.Options.UseTextOptions = true;
            this.IdObject.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.IdObject.AutoFillDown = true;
            this.IdObject.Caption = "IdObject";
            this.IdObject.MinWidth = 16;
            this.IdObject.Name = "IdObject";
            this.IdObject.OptionsColumn.AllowEdit = false;
            this.IdObject.OptionsColumn.AllowMove = false;
            this.IdObject.OptionsColumn.AllowSize = false;
            this.IdObject.OptionsColumn.FixedWidth = true;
            this.IdObject.OptionsColumn.ShowInCustomizationForm = false;
            this.IdObject.OptionsColumn.ShowInExpressionEditor = false;
            this.IdObject.OptionsFilter.AllowAutoFilter = false;
            this.IdObject.OptionsFilter.AllowFilter = false;
            this.IdObject.Width = 16;
            // 
            // NameObject
            // 
            this.NameObject.AppearanceCell.Options.UseTextOptions = true;
            this.NameObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameObject.AppearanceHeader.Options.UseTextOptions = true;
            this.NameObject.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameObject.Caption = "Выпуск";
            this.NameObject.Name = "NameObject";
            this.NameObject.OptionsColumn.AllowEdit = false;
            this.NameObject.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.NameObject.Visible = true;
            // 
            // DescObject
            // 
            this.DescObject.AppearanceCell.Options.UseTextOptions = true;
            this.DescObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DescObject.AppearanceHeader.Options.UseTextOptions = true;
            this.DescObject.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DescObject.Caption = "Описание";
            this.DescObject.Name = "DescObject";
            this.DescObject.OptionsColumn.AllowEdit = false;
            this.DescObject.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.DescObject.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.DescObject.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.DescObject.OptionsColumn.ShowInExpressionEditor = false;
            this.DescObject.OptionsFilter.AllowAutoFilter = false;
            this.DescObject.OptionsFilter.AllowFilter = false;
            this.DescObject.Visible = true;
            // 
            // PriceStep
            // 
            this.PriceStep.AppearanceCell.Options.UseTextOptions = true;
            this.PriceStep.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PriceStep.AppearanceHeader.Options.UseTextOptions = true;
            this.PriceStep.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PriceStep.Caption = "ШагЦены";
            this.PriceStep.Name = "PriceStep";
            this.PriceStep.OptionsColumn.AllowEdit = false;
            this.PriceStep.OptionsColumn.ShowInCustomizationForm = false;
            this.PriceStep.Visible = true;
            // 
            // Account
            // 
            this.Account.AppearanceCell.Options.UseTextOptions = true;
            this.Account.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Account.AppearanceHeader.Options.UseTextOptions = true;
            this.Account.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Account.Caption = "IdAccount";
            this.Account.Name = "Account";
            this.Account.OptionsColumn.AllowEdit = false;
            this.Account.OptionsColumn.ShowInCustomizationForm = false;
            this.Account.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // SubAccount
            // 
            this.SubAccount.AppearanceCell.Options.UseTextOptions = true;
            this.SubAccount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SubAccount.AppearanceHeader.Options.UseTextOptions = true;
            this.SubAccount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SubAccount.Caption = "IdSubAccount";
            this.SubAccount.Name = "SubAccount";
            this.SubAccount.OptionsColumn.AllowEdit = false;
            this.SubAccount.OptionsColumn.ShowInCustomizationForm = false;
            this.SubAccount.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // SubAccNalPos
            // 
            this.SubAccNalPos.AppearanceCell.Options.UseTextOptions = true;
            this.SubAccNalPos.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SubAccNalPos.AppearanceHeader.Options.UseTextOptions = true;
            this.SubAccNalPos.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SubAccNalPos.Caption = "ТекПоз";
            this.SubAccNalPos.Name = "SubAccNalPos";
            this.SubAccNalPos.Visible = true;
            // 
            // DailyBuylVolume
            // 
            this.DailyBuylVolume.AppearanceCell.Options.UseTextOptions = true;
            this.DailyBuylVolume.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyBuylVolume.AppearanceHeader.Options.UseTextOptions = true;
            this.DailyBuylVolume.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyBuylVolume.Caption = "КупленоРуб";
            this.DailyBuylVolume.DisplayFormat.FormatString = "n2";
            this.DailyBuylVolume.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DailyBuylVolume.Name = "DailyBuylVolume";
            this.DailyBuylVolume.Visible = true;
            // 
            // DailySellVolume
            // 
            this.DailySellVolume.AppearanceCell.Options.UseTextOptions = true;
            this.DailySellVolume.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailySellVolume.AppearanceHeader.Options.UseTextOptions = true;
            this.DailySellVolume.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailySellVolume.Caption = "ПроданоРуб";
            this.DailySellVolume.DisplayFormat.FormatString = "n2";
            this.DailySellVolume.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DailySellVolume.Name = "DailySellVolume";
            this.DailySellVolume.Visible = true;
            // 
            // DailyBuylQuantity
            // 
            this.DailyBuylQuantity.AppearanceCell.Options.UseTextOptions = true;
            this.DailyBuylQuantity.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyBuylQuantity.AppearanceHeader.Options.UseTextOptions = true;
            this.DailyBuylQuantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyBuylQuantity.Caption = "Куплено";
            this.DailyBuylQuantity.DisplayFormat.FormatString = "n2";
            this.DailyBuylQuantity.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DailyBuylQuantity.Name = "DailyBuylQuantity";
            this.DailyBuylQuantity.Visible = true;
            // 
            // DailySellQuantity
            // 
            this.DailySellQuantity.AppearanceCell.Options.UseTextOptions = true;
            this.DailySellQuantity.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailySellQuantity.AppearanceHeader.Options.UseTextOptions = true;
            this.DailySellQuantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailySellQuantity.Caption = "Продано";
            this.DailySellQuantity.DisplayFormat.FormatString = "n2";
            this.DailySellQuantity.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DailySellQuantity.Name = "DailySellQuantity";
            this.DailySellQuantity.Visible = true;
            // 
            // VariationMargin
            // 
            this.VariationMargin.AppearanceCell.Options.UseTextOptions = true;
            this.VariationMargin.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.VariationMargin.AppearanceHeader.Options.UseTextOptions = true;
            this.VariationMargin.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.VariationMargin.Caption = "ВариаМаржа";
            this.VariationMargin.DisplayFormat.FormatString = "n2";
            this.VariationMargin.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.VariationMargin.Name = "VariationMargin";
            this.VariationMargin.Visible = true;
            // 
            // LongPositionLiquidRur
            // 
            this.LongPositionLiquidRur.AppearanceCell.Options.UseTextOptions = true;
            this.LongPositionLiquidRur.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.LongPositionLiquidRur.AppearanceHeader.Options.UseTextOptions = true;
            this.LongPositionLiquidRur.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.LongPositionLiquidRur.Caption = "ЛиквСтоимостьРуб";
            this.LongPositionLiquidRur.DisplayFormat.FormatString = "n0";
            this.LongPositionLiquidRur.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.LongPositionLiquidRur.Name = "LongPositionLiquidRur";
            this.LongPositionLiquidRur.RowCount = 2;
            this.LongPositionLiquidRur.RowIndex = 1;
            this.LongPositionLiquidRur.Visible = true;
            this.LongPositionLiquidRur.Width = 55;
            // 
            // IsMoney
            // 
            this.IsMoney.AppearanceCell.Options.UseTextOptions = true;
            this.IsMoney.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IsMoney.AppearanceHeader.Options.UseTextOptions = true;
            this.IsMoney.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IsMoney.Caption = "IsMoney";
            this.IsMoney.Name = "IsMoney";
            this.IsMoney.OptionsColumn.ShowInCustomizationForm = false;
            this.IsMoney.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // Lot
            // 
            this.Lot.AppearanceCell.Options.UseTextOptions = true;
            this.Lot.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.Lot.AppearanceHeader.Options.UseTextOptions = true;
            this.Lot.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.Lot.Caption = "Лот";
            this.Lot.Name = "Lot";
            this.Lot.OptionsColumn.ShowInCustomizationForm = false;
            this.Lot.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IdRazdelType
            // 
            this.IdRazdelType.AppearanceCell.Options.UseTextOptions = true;
            this.IdRazdelType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdRazdelType.AppearanceHeader.Options.UseTextOptions = true;
            this.IdRazdelType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdRazdelType.Caption = "IdRazdelType";
            this.IdRazdelType.Name = "IdRazdelType";
            this.IdRazdelType.OptionsColumn.ShowInCustomizationForm = false;
            this.IdRazdelType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IdSubAccount
            // 
            this.IdSubAccount.AppearanceCell.Options.UseTextOptions = true;
            this.IdSubAccount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdSubAccount.AppearanceHeader.Options.UseTextOptions = true;
            this.IdSubAccount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdSubAccount.Caption = "IdSubAccount";
            this.IdSubAccount.Name = "IdSubAccount";
            this.IdSubAccount.OptionsColumn.ShowInCustomizationForm = false;
            this.IdSubAccount.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IdFiBalance
            // 
            this.IdFiBalance.Caption = "IdFiBalance";
            this.IdFiBalance.Name = "IdFiBalance";
            this.IdFiBalance.OptionsColumn.ShowInCustomizationForm = false;
            this.IdFiBalance.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // BackPos
            // 
            this.BackPos.AppearanceCell.Options.UseTextOptions = true;
            this.BackPos.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.BackPos.AppearanceHeader.Options.UseTextOptions = true;
            this.BackPos.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.BackPos.Caption = "ВхПозиция";
            this.BackPos.Name = "BackPos";
            this.BackPos.RowCount = 3;
            this.BackPos.RowIndex = 1;
            // 
            // PSTNKD
            // 
            this.PSTNKD.AppearanceCell.Options.UseTextOptions = true;
            this.PSTNKD.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PSTNKD.AppearanceHeader.Options.UseTextOptions = true;
            this.PSTNKD.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PSTNKD.Caption = "НКД%";
            this.PSTNKD.DisplayFormat.FormatString = "n2";
            this.PSTNKD.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.PSTNKD.Name = "PSTNKD";
            this.PSTNKD.OptionsColumn.ShowInExpressionEditor = false;
            this.PSTNKD.OptionsFilter.AllowAutoFilter = false;
            this.PSTNKD.OptionsFilter.AllowFilter = false;
            this.PSTNKD.Visible = true;
            // 
            // NKD
            // 
            this.NKD.AppearanceCell.Options.UseTextOptions = true;
            this.NKD.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NKD.AppearanceHeader.Options.UseTextOptions = true;
            this.NKD.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NKD.Caption = "НКД";
            this.NKD.DisplayFormat.FormatString = "n2";
            this.NKD.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.NKD.FieldName = "NKD";
            this.NKD.Name = "NKD";
            this.NKD.OptionsColumn.ShowInExpressionEditor = false;
            this.NKD.OptionsFilter.AllowAutoFilter = false;
            this.NKD.OptionsFilter.AllowFilter = false;
            this.NKD.Visible = true;
            // 
            // DailyPLPercent
            // 
            this.DailyPLPercent.AppearanceCell.Options.UseTextOptions = true;
            this.DailyPLPercent.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyPLPercent.AppearanceHeader.Options.UseTextOptions = true;
            this.DailyPLPercent.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.DailyPLPercent.Caption = "ПУ(дн)%";
            this.DailyPLPercent.DisplayFormat.FormatString = "n2";
            this.DailyPLPercent.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.DailyPLPercent.Name = "DailyPLPercent";
            this.DailyPLPercent.RowCount = 3;
            this.DailyPLPercent.RowIndex = 1;
            this.DailyPLPercent.Visible = true;
            // 
            // MarketCurSymbol
            // 
            this.MarketCurSymbol.AppearanceCell.Options.UseTextOptions = true;
            this.MarketCurSymbol.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.MarketCurSymbol.AppearanceHeader.Options.UseTextOptions = true;
            this.MarketCurSymbol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.MarketCurSymbol.Caption = "ВалРасчетов";
            this.MarketCurSymbol.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.MarketCurSymbol.Name = "MarketCurSymbol";
            this.MarketCurSymbol.RowCount = 2;
            this.MarketCurSymbol.RowIndex = 1;
            this.MarketCurSymbol.Visible = true;
            // 
            // MarketPriceSymbol
            // 
            this.MarketPriceSymbol.AppearanceCell.Options.UseTextOptions = true;
            this.MarketPriceSymbol.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.MarketPriceSymbol.AppearanceHeader.Options.UseTextOptions = true;
            this.MarketPriceSymbol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.MarketPriceSymbol.Caption = "ВалЦены";
            this.MarketPriceSymbol.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.MarketPriceSymbol.Name = "MarketPriceSymbol";
            this.MarketPriceSymbol.RowCount = 2;
            this.MarketPriceSymbol.RowIndex = 1;
            this.MarketPriceSymbol.Visible = true;
            // 
            // popupMenuGrouping
            // 
            this.popupMenuGrouping.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bciGroupNone),
            new DevExpress.XtraBars.LinkPersistInfo(this.bciGroupByAccount),
            new DevExpress.XtraBars.LinkPersistInfo(this.bciGroupBySybaccount)});
            this.popupMenuGrouping.Manager = this.barManager1;
            this.popupMenuGrouping.Name = "popupMenuGrouping";
            this.popupMenuGrouping.CloseUp += new System.EventHandler(this.popupMenuGrouping_CloseUp);
            this.popupMenuGrouping.BeforePopup +=new System.ComponentModel.CancelEventHandler(this.popupMenuGrouping_BeforePopup);
            // 
            // bciGroupNone
            // 
            this.bciGroupNone.Caption = "Нет группировки";
            this.bciGroupNone.Id = 0;
            this.bciGroupNone.Name = "bciGroupNone";
            this.bciGroupNone.CheckedChanged +=new DevExpress.XtraBars.ItemClickEventHandler(this.bciGroupNone_CheckedChanged);
            // 
            // bciGroupByAccount
            // 
            this.bciGroupByAccount.Caption = "Счет";
            this.bciGroupByAccount.Id = 1;
            this.bciGroupByAccount.Name = "bciGroupByAccount";
            this.bciGroupByAccount.CheckedChanged +=new DevExpress.XtraBars.ItemClickEventHandler(this.bciGroupNone_CheckedChanged);
            // 
            // bciGroupBySybaccount
            // 
            this.bciGroupBySybaccount.Caption = "Субсчёт";
            this.bciGroupBySybaccount.Id = 2;
            this.bciGroupBySybaccount.Name = "bciGroupBySybaccount";
            this.bciGroupBySybaccount.CheckedChanged +=new DevExpress.XtraBars.ItemClickEventHandler(this.bciGroupNone_CheckedChanged);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bciGroupNone,
            this.bciGroupByAccount,
            this.bciGroupBySybaccount});
            this.barManager1.MaxItemId = 3;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(1014, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 392);
            this.barDockControlBottom.Size = new System.Drawing.Size(1014, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 392);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1014, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 392);
            // 
            // xtraTabControl
            // 
            this.xtraTabControl.AppearancePage.Header.Options.UseTextOptions = true;
            this.xtraTabControl.AppearancePage.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.xtraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl.HeaderAutoFill = DevExpress.Utils.DefaultBoolean.False;
            this.xtraTabControl.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl.Name = "xtraTabControl";
            this.xtraTabControl.PageImagePosition = DevExpress.XtraTab.TabPageImagePosition.Near;
            this.xtraTabControl.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl.Size = new System.Drawing.Size(1014, 392);
            this.xtraTabControl.TabIndex = 0;
            this.xtraTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage2});
            this.xtraTabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl1_SelectedPageChanged);
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.panelControl);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(1008, 364);
            this.xtraTabPage1.Text = "xtraTabPage1";
            // 
            // panelControl
            // 
            this.panelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl.Controls.Add(this.gridControl);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl.Location = new System.Drawing.Point(0, 0);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(1008, 364);
            this.panelControl.TabIndex = 33;
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new System.Drawing.Size(1008, 364);
            this.xtraTabPage2.Text = "xtraTabPage2";
            // 
            // БэкОфис
            // 
            this.БэкОфис.Caption = "Instruction";
            this.БэкОфис.Name = "БэкОфис";
            this.БэкОфис.OptionsBand.AllowMove = false;
            this.БэкОфис.OptionsBand.AllowSize = false;
            this.БэкОфис.OptionsBand.FixedWidth = true;
            this.БэкОфис.OptionsBand.ShowCaption = false;
            this.БэкОфис.OptionsBand.ShowInCustomizationForm = false;
            this.БэкОфис.Visible = false;
            this.БэкОфис.VisibleIndex = -1;
            this.БэкОфис.Width = 20;
            // 
            // gridBand17
            // 
            this.gridBand17.Caption = "Инфо";
            this.gridBand17.Columns.Add(this.Instructions);
            this.gridBand17.Name = "gridBand17";
            this.gridBand17.OptionsBand.AllowSize = false;
            this.gridBand17.OptionsBand.FixedWidth = true;
            this.gridBand17.OptionsBand.ShowCaption = false;
            this.gridBand17.VisibleIndex = 0;
            this.gridBand17.Width = 16;
            // 
            // gridBand10
            // 
            this.gridBand10.Caption = "Закрыть";
            this.gridBand10.Columns.Add(this.btnKillPosition);
            this.gridBand10.Name = "gridBand10";
            this.gridBand10.OptionsBand.AllowSize = false;
            this.gridBand10.OptionsBand.FixedWidth = true;
            this.gridBand10.OptionsBand.ShowCaption = false;
            this.gridBand10.RowCount = 2;
            this.gridBand10.VisibleIndex = 1;
            this.gridBand10.Width = 35;
            // 
            // gridBand11
            // 
            this.gridBand11.Caption = "Развернуть";
            this.gridBand11.Columns.Add(this.btnRevers);
            this.gridBand11.Name = "gridBand11";
            this.gridBand11.OptionsBand.AllowSize = false;
            this.gridBand11.OptionsBand.FixedWidth = true;
            this.gridBand11.OptionsBand.ShowCaption = false;
            this.gridBand11.VisibleIndex = 2;
            this.gridBand11.Width = 75;
            // 
            // gridBand18
            // 
            this.gridBand18.Caption = "Удвоить";
            this.gridBand18.Columns.Add(this.btnDouble);
            this.gridBand18.Name = "gridBand18";
            this.gridBand18.OptionsBand.AllowSize = false;
            this.gridBand18.OptionsBand.FixedWidth = true;
            this.gridBand18.OptionsBand.ShowCaption = false;
            this.gridBand18.VisibleIndex = 3;
            this.gridBand18.Width = 75;
            // 
            // gridBand15
            // 
            this.gridBand15.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand15.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand15.Caption = "Субсчет\nСубсчёт";
            this.gridBand15.Columns.Add(this.CodeSubAccount);
            this.gridBand15.Columns.Add(this.NameBalanceGroup);
            this.gridBand15.Name = "gridBand15";
            this.gridBand15.VisibleIndex = 4;
            this.gridBand15.Width = 74;
            // 
            // gridBand1
            // 
            this.gridBand1.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand1.Caption = "Инструмент\nРаздел";
            this.gridBand1.Columns.Add(this.SymbolObject);
            this.gridBand1.Columns.Add(this.NameRazdelType);
            this.gridBand1.Name = "gridBand1";
            this.gridBand1.RowCount = 2;
            this.gridBand1.VisibleIndex = 5;
            this.gridBand1.Width = 75;
            // 
            // gridBand12
            // 
            this.gridBand12.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand12.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand12.Caption = "Позиция";
            this.gridBand12.Columns.Add(this.TorgPos);
            this.gridBand12.Name = "gridBand12";
            this.gridBand12.RowCount = 2;
            this.gridBand12.VisibleIndex = 6;
            this.gridBand12.Width = 55;
            // 
            // gridBand2
            // 
            this.gridBand2.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand2.Caption = "Уч. Цена\nУч. Стоимость";
            this.gridBand2.Columns.Add(this.UchPrice);
            this.gridBand2.Columns.Add(this.TorgPosUch);
            this.gridBand2.Name = "gridBand2";
            this.gridBand2.RowCount = 2;
            this.gridBand2.VisibleIndex = 7;
            this.gridBand2.Width = 84;
            // 
            // gridBand3
            // 
            this.gridBand3.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand3.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand3.Caption = "Цена\nСтоимость";
            this.gridBand3.Columns.Add(this.Price);
            this.gridBand3.Columns.Add(this.TorgPosRur);
            this.gridBand3.Name = "gridBand3";
            this.gridBand3.RowCount = 2;
            this.gridBand3.VisibleIndex = 8;
            this.gridBand3.Width = 55;
            // 
            // gridBand14
            // 
            this.gridBand14.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand14.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand14.Caption = "Оборот, шт\nОборот, руб";
            this.gridBand14.Columns.Add(this.TurnoverQuantity);
            this.gridBand14.Columns.Add(this.TurnoverRur);
            this.gridBand14.Name = "gridBand14";
            this.gridBand14.RowCount = 2;
            this.gridBand14.VisibleIndex = 9;
            this.gridBand14.Width = 53;
            // 
            // gridBand7
            // 
            this.gridBand7.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand7.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand7.Caption = "На Покупку";
            this.gridBand7.Columns.Add(this.LongOrders);
            this.gridBand7.Columns.Add(this.PlanLong);
            this.gridBand7.Name = "gridBand7";
            this.gridBand7.RowCount = 2;
            this.gridBand7.VisibleIndex = 10;
            this.gridBand7.Width = 58;
            // 
            // gridBand8
            // 
            this.gridBand8.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand8.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand8.Caption = "На Продажу";
            this.gridBand8.Columns.Add(this.ShortOrders);
            this.gridBand8.Columns.Add(this.PlanShort);
            this.gridBand8.Name = "gridBand8";
            this.gridBand8.RowCount = 2;
            this.gridBand8.VisibleIndex = 11;
            this.gridBand8.Width = 53;
            // 
            // gridBand5
            // 
            this.gridBand5.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand5.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand5.Caption = "НПУ";
            this.gridBand5.Columns.Add(this.NPL);
            this.gridBand5.Columns.Add(this.NPLPercent);
            this.gridBand5.Name = "gridBand5";
            this.gridBand5.RowCount = 2;
            this.gridBand5.VisibleIndex = 12;
            this.gridBand5.Width = 39;
            // 
            // gridBand19
            // 
            this.gridBand19.Caption = "ЦенаБэкОфис\nСтоимостьБэкОфис";
            this.gridBand19.Columns.Add(this.PrevQuote);
            this.gridBand19.Columns.Add(this.BackPosRur);
            this.gridBand19.Name = "gridBand19";
            this.gridBand19.RowCount = 2;
            this.gridBand19.VisibleIndex = 13;
            this.gridBand19.Width = 75;
            // 
            // gridBand6
            // 
            this.gridBand6.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand6.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand6.Caption = "ПУ(дн)";
            this.gridBand6.Columns.Add(this.DailyPL);
            this.gridBand6.Name = "gridBand6";
            this.gridBand6.RowCount = 2;
            this.gridBand6.VisibleIndex = 14;
            this.gridBand6.Width = 77;
            // 
            // gridBand4
            // 
            this.gridBand4.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand4.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand4.Caption = "Деньги";
            this.gridBand4.Columns.Add(this.IsRur);
            this.gridBand4.Name = "gridBand4";
            this.gridBand4.RowCount = 2;
            this.gridBand4.VisibleIndex = 15;
            this.gridBand4.Width = 75;
            // 
            // gridBand16
            // 
            this.gridBand16.Caption = "ВВ";
            this.gridBand16.Columns.Add(this.TrnIn);
            this.gridBand16.Columns.Add(this.TrnOut);
            this.gridBand16.Name = "gridBand16";
            this.gridBand16.VisibleIndex = 16;
            this.gridBand16.Width = 75;
            // 
            // gridBand9
            // 
            this.gridBand9.Caption = "Снять заявки";
            this.gridBand9.Columns.Add(this.btnKillBuy);
            this.gridBand9.Columns.Add(this.btnKillSell);
            this.gridBand9.MinWidth = 45;
            this.gridBand9.Name = "gridBand9";
            this.gridBand9.OptionsBand.AllowSize = false;
            this.gridBand9.OptionsBand.FixedWidth = true;
            this.gridBand9.OptionsBand.ShowCaption = false;
            this.gridBand9.RowCount = 2;
            this.gridBand9.Visible = false;
            this.gridBand9.VisibleIndex = -1;
            this.gridBand9.Width = 75;
            // 
            // gridBandAssetsPercent
            // 
            this.gridBandAssetsPercent.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBandAssetsPercent.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBandAssetsPercent.Caption = "Доля активов";
            this.gridBandAssetsPercent.Columns.Add(this.AssetsPercent);
            this.gridBandAssetsPercent.Name = "gridBandAssetsPercent";
            this.gridBandAssetsPercent.VisibleIndex = 17;
            this.gridBandAssetsPercent.Width = 84;
            // 
            // gridBandDailyPLPercent
            // 
            this.gridBandDailyPLPercent.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBandDailyPLPercent.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBandDailyPLPercent.Caption = "ПУ(дн)%";
            this.gridBandDailyPLPercent.Columns.Add(this.DailyPLPercent);
            this.gridBandDailyPLPercent.Name = "gridBandDailyPLPercent";
            this.gridBandDailyPLPercent.Visible = false;
            this.gridBandDailyPLPercent.RowCount = 2;
            this.gridBandDailyPLPercent.VisibleIndex = 18;
            this.gridBandDailyPLPercent.Width = 77;
            // 
            // PositionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.InfoPopus = new System.Collections.Generic.List<string>();
            this.Name = "PositionsControl";
            this.Size = new System.Drawing.Size(1014, 392);
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuGrouping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).EndInit();
            this.xtraTabControl.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
            this.panelControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
