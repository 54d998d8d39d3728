/*
 * Builds the layout of an orders view: a read-only banded grid that shows each order as stacked
 * cell rows, sorted by IdOrderType descending, inside the first of two tab pages. Above the tabs,
 * a top panel holds five status check boxes, each in an equal 20% table column. Grid cell clicks,
 * group-row drawing, mouse leave, tab changes and both popup menus are wired to handlers of this
 * class. Every component sits between BeginInit/EndInit or SuspendLayout/ResumeLayout, so its
 * settings take effect together at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace GUI
{
    public partial class OrdersControl : TwoRowsControl, IGroupOutsideSelection
    {
        /// <summary>
        /// Members follow the order of gridView.Columns.AddRange below, with BandLimitPrice in
        /// LimitPrice's place. MKT comes last, but that column sits only in the hidden gridBand8
        /// and is not in that list.
        /// </summary>
        public enum ColumnOrderName
        {
            /// <summary>
            /// Values are implicit, so Instructions is 0, AcceptTime is 58 and MKT is 59, and each
            /// member's value equals its column's position in the 59-entry column list.
            /// </summary>
            Instructions,
            Delete,
            NewEdit,
            Edit,
            BuySell,
            SymbolObject,
            NameMarketBoard,
            Quantity,
            IdOrderType,
            DisplayPrice,
            Rest,
            NumEDocument,
            Comment,
            IdObject,
            IdMarketBoard,
            ClientNumEDocument,
            ClientOrderNum,
            SignTime,
            SignTime2,
            /// <summary>
            /// Stands for the LimitPrice column, which sits in the price band under DisplayPrice
            /// but is never set Visible.
            /// </summary>
            BandLimitPrice,
            StopPrice,
            CodeSubAccount,
            IdRazdel,
            DeltaClient,
            DeltaSign,
            Login,
            ExtOrderNum,
            DeltaW,
            Executed,
            WithDrawTime,
            OpenQuantity,
            AcceptTime1,
            AcceptTime2,
            IdLifeTime,
            IdQuantityType,
            IdPriceType,
            IdOrderStatus,
            LimitLevelAlternative,
            ActivateIdFiInstrument,
            IdFiActivate,
            Contragent,
            ActivationPriceDirection,
            IdPriceControlType,
            OCOGroup,
            RefundRate,
            CodeSettleCode,
            LowerDiscount,
            UpperDiscount,
            PriceSign,
            NameObject,
            IdDocumentType,
            IdExecutionType,
            Description1,
            Description2,
            FilledValue,
            FullValue,
            NumEDocumentBase,
            IdSubAccount,
            AcceptTime,
            MKT
        }

        #region Component Designer generated code

        /// <summary>
        /// Each price-menu item carries its step in Tag (+1, +5, +10, -1, -5, -10), and all of them
        /// go to editOrder_ItemClick. The three grouping items share bciGroupNone_CheckedChanged,
        /// and the five status boxes share Condition_CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrdersControl));
            this.gridControl = new ADGridControl();
            this.gridView = new ADGridView();
            this.gridBand13 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.Instructions = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand9 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.Delete = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NewEdit = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand7 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.Edit = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand3 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.SymbolObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NameMarketBoard = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand11 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.AcceptTime1 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SignTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBandLogin = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.Login = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ClientNumEDocument = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBandSubAccount = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.CodeSubAccount = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NumEDocument = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand12 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.IdLifeTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.WithDrawTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand2 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.BuySell = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdQuantityType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand4 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.Rest = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Executed = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBandPriceSign = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.PriceSign = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NameObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand6 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.IdOrderType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdOrderStatus = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand5 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.DisplayPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.LimitPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBandDescription = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.Description1 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Description2 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBandValue = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.FilledValue = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.FullValue = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Quantity = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Comment = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdMarketBoard = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ClientOrderNum = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SignTime2 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.StopPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdRazdel = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DeltaClient = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DeltaSign = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ExtOrderNum = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.DeltaW = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.OpenQuantity = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.AcceptTime2 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdPriceType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.LimitLevelAlternative = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ActivateIdFiInstrument = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdFiActivate = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Contragent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ActivationPriceDirection = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdPriceControlType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.OCOGroup = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.RefundRate = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.CodeSettleCode = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.LowerDiscount = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.UpperDiscount = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdDocumentType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdExecutionType = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NumEDocumentBase = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.IdSubAccount = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.AcceptTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand8 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.MKT = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.popupMenuGrouping = new DevExpress.XtraBars.PopupMenu(this.components);
            this.bciGroupNone = new DevExpress.XtraBars.BarCheckItem();
            this.bciGroupByAccount = new DevExpress.XtraBars.BarCheckItem();
            this.bciGroupBySybaccount = new DevExpress.XtraBars.BarCheckItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItem3 = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.statusFilterPopup = new DevExpress.XtraBars.PopupControlContainer(this.components);
            this.filterOkButton = new DevExpress.XtraEditors.SimpleButton();
            this.checkFilterStatus = new DevExpress.XtraEditors.CheckEdit();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.panelControlStatusFilter = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.isActive = new DevExpress.XtraEditors.CheckEdit();
            this.isRejected = new DevExpress.XtraEditors.CheckEdit();
            this.isFilled = new DevExpress.XtraEditors.CheckEdit();
            this.isParked = new DevExpress.XtraEditors.CheckEdit();
            this.isCanceled = new DevExpress.XtraEditors.CheckEdit();
            this.popupMenuPrice = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuGrouping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).BeginInit();
            this.xtraTabControl.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusFilterPopup)).BeginInit();
            this.statusFilterPopup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkFilterStatus.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlStatusFilter)).BeginInit();
            this.panelControlStatusFilter.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.isActive.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.isRejected.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.isFilled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.isParked.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.isCanceled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuPrice)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(716, 434);
            this.gridControl.TabIndex = 0;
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
            this.gridBand13,
            this.gridBand9,
            this.gridBand7,
            this.gridBand3,
            this.gridBand11,
            this.gridBandLogin,
            this.gridBandSubAccount,
            this.gridBand12,
            this.gridBand2,
            this.gridBand4,
            this.gridBandPriceSign,
            this.gridBand6,
            this.gridBand5,
            this.gridBandValue,
            this.gridBandDescription});
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridView.CellPaddingLeft = 0;
            this.gridView.CellPaddingRight = 0;
            this.gridView.ColumnHeadersActive = false;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.Instructions,
            this.Delete,
            this.NewEdit,
            this.Edit,
            this.BuySell,
            this.SymbolObject,
            this.NameMarketBoard,
            this.Quantity,
            this.IdOrderType,
            this.DisplayPrice,
            this.Rest,
            this.NumEDocument,
            this.Comment,
            this.IdObject,
            this.IdMarketBoard,
            this.ClientNumEDocument,
            this.ClientOrderNum,
            this.SignTime,
            this.SignTime2,
            this.LimitPrice,
            this.StopPrice,
            this.CodeSubAccount,
            this.IdRazdel,
            this.DeltaClient,
            this.DeltaSign,
            this.Login,
            this.ExtOrderNum,
            this.DeltaW,
            this.Executed,
            this.WithDrawTime,
            this.OpenQuantity,
            this.AcceptTime1,
            this.AcceptTime2,
            this.IdLifeTime,
            this.IdQuantityType,
            this.IdPriceType,
            this.IdOrderStatus,
            this.LimitLevelAlternative,
            this.ActivateIdFiInstrument,
            this.IdFiActivate,
            this.Contragent,
            this.ActivationPriceDirection,
            this.IdPriceControlType,
            this.OCOGroup,
            this.RefundRate,
            this.CodeSettleCode,
            this.LowerDiscount,
            this.UpperDiscount,
            this.PriceSign,
            this.NameObject,
            this.IdDocumentType,
            this.IdExecutionType,
            this.Description1,
            this.Description2,
            this.FilledValue,
            this.FullValue,
            this.NumEDocumentBase,
            this.IdSubAccount,
            this.AcceptTime});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.GroupFormat = "{1}";
            this.gridView.MinRowHeightCorrection = 0;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsBehavior.ReadOnly = true;
            this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridView.OptionsView.ColumnAutoWidth = true;
            this.gridView.OptionsView.ShowBands = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.ShowHorizontalLine = false;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.IdOrderType, DevExpress.Data.ColumnSortOrder.Descending)});
            this.gridView.StretchBandRows = false;
            this.gridView.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.OnRowCellClick);
            this.gridView.CustomDrawGroupRow += new DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventHandler(this.gridView_CustomDrawGroupRow);
            this.gridView.MouseLeave += new System.EventHandler(this.gridView_MouseLeave);
            // 
            // gridBand13
            // 
            this.gridBand13.Caption = "Инфо";
            this.gridBand13.Columns.Add(this.Instructions);
            this.gridBand13.Name = "gridBand13";
            this.gridBand13.OptionsBand.FixedWidth = true;
            this.gridBand13.OptionsBand.ShowCaption = false;
            this.gridBand13.RowCount = 2;
            this.gridBand13.VisibleIndex = 0;
            this.gridBand13.Width = 16;
            // 
            // Instructions
            // 
            this.Instructions.AppearanceCell.Options.UseTextOptions = true;
            this.Instructions.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Instructions.AppearanceHeader.Options.UseTextOptions = true;
            this.Instructions.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Instructions.MinWidth = 16;
            this.Instructions.Name = "Instructions";
            this.Instructions.OptionsColumn.AllowEdit = false;
            this.Instructions.OptionsColumn.AllowSize = false;
            this.Instructions.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.Instructions.OptionsColumn.FixedWidth = true;
            this.Instructions.OptionsColumn.ShowCaption = false;
            this.Instructions.OptionsFilter.AllowFilter = false;
            this.Instructions.RowCount = 5;
            this.Instructions.Visible = true;
            this.Instructions.Width = 16;
            // 
            // gridBand9
            // 
            this.gridBand9.Caption = "Снять";
            this.gridBand9.Columns.Add(this.NewEdit);
            this.gridBand9.Columns.Add(this.Delete);
            this.gridBand9.Name = "gridBand9";
            this.gridBand9.OptionsBand.FixedWidth = true;
            this.gridBand9.OptionsBand.ShowCaption = false;
            this.gridBand9.RowCount = 2;
            this.gridBand9.VisibleIndex = 1;
            this.gridBand9.Width = 23;
            // 
            // Delete
            // 
            this.Delete.AppearanceHeader.Options.UseTextOptions = true;
            this.Delete.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Delete.Caption = "Удалить заявки";
            this.Delete.MinWidth = 23;
            this.Delete.Name = "Delete";
            this.Delete.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.Delete.OptionsColumn.AllowIncrementalSearch = false;
            this.Delete.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.Delete.OptionsColumn.AllowSize = false;
            this.Delete.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.Delete.OptionsColumn.FixedWidth = true;
            this.Delete.OptionsColumn.ShowCaption = false;
            this.Delete.OptionsColumn.ShowInExpressionEditor = false;
            this.Delete.OptionsFilter.AllowAutoFilter = false;
            this.Delete.OptionsFilter.AllowFilter = false;
            this.Delete.RowCount = 5;
            this.Delete.Visible = true;
            this.Delete.Width = 23;
            this.Delete.ColVIndex = 0;
            // 
            // NewEdit
            // 
            this.NewEdit.AppearanceHeader.Options.UseTextOptions = true;
            this.NewEdit.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NewEdit.Caption = "Редактировать заявку";
            this.NewEdit.MinWidth = 23;
            this.NewEdit.Name = "EditOrder";
            this.NewEdit.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.NewEdit.OptionsColumn.AllowIncrementalSearch = false;
            this.NewEdit.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.NewEdit.OptionsColumn.AllowSize = false;
            this.NewEdit.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.NewEdit.OptionsColumn.FixedWidth = true;
            this.NewEdit.OptionsColumn.ShowCaption = false;
            this.NewEdit.OptionsColumn.ShowInExpressionEditor = false;
            this.NewEdit.OptionsFilter.AllowAutoFilter = false;
            this.NewEdit.OptionsFilter.AllowFilter = false;
            this.NewEdit.RowCount = 5;
            this.NewEdit.Visible = true;
            this.NewEdit.Width = 23;
            this.NewEdit.ColVIndex = 1;
            // 
            // gridBand7
            // 
            this.gridBand7.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand7.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand7.Caption = "Редактировать";
            this.gridBand7.Columns.Add(this.Edit);
            this.gridBand7.Name = "gridBand7";
            this.gridBand7.OptionsBand.FixedWidth = true;
            this.gridBand7.OptionsBand.ShowCaption = false;
            this.gridBand7.VisibleIndex = 2;
            this.gridBand7.Width = 30;
            // 
            // Edit
            // 
            this.Edit.AppearanceHeader.Options.UseTextOptions = true;
            this.Edit.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Edit.Caption = "Редактировать";
            this.Edit.MinWidth = 30;
            this.Edit.Name = "Edit";
            this.Edit.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.Edit.OptionsColumn.AllowIncrementalSearch = false;
            this.Edit.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.Edit.OptionsColumn.AllowSize = false;
            this.Edit.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.Edit.OptionsColumn.FixedWidth = true;
            this.Edit.OptionsColumn.ShowCaption = false;
            this.Edit.OptionsColumn.ShowInExpressionEditor = false;
            this.Edit.OptionsFilter.AllowAutoFilter = false;
            this.Edit.OptionsFilter.AllowFilter = false;
            this.Edit.RowCount = 5;
            this.Edit.Visible = true;
            this.Edit.Width = 30;
            // 
            // gridBand3
            // 
            this.gridBand3.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand3.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand3.Caption = "Выпуск\nРынок";
            this.gridBand3.Columns.Add(this.SymbolObject);
            this.gridBand3.Columns.Add(this.NameMarketBoard);
            this.gridBand3.Name = "gridBand3";
            this.gridBand3.VisibleIndex = 3;
            this.gridBand3.Width = 63;
            // 
            // SymbolObject
            // 
            this.SymbolObject.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.SymbolObject.AppearanceCell.Options.UseTextOptions = true;
            this.SymbolObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SymbolObject.AppearanceHeader.Options.UseTextOptions = true;
            this.SymbolObject.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SymbolObject.Caption = "Тикер";
            this.SymbolObject.Name = "SymbolObject";
            this.SymbolObject.OptionsColumn.AllowEdit = false;
            this.SymbolObject.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.SymbolObject.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.SymbolObject.RowCount = 3;
            this.SymbolObject.Visible = true;
            this.SymbolObject.Width = 63;
            // 
            // NameMarketBoard
            // 
            this.NameMarketBoard.AppearanceCell.Options.UseTextOptions = true;
            this.NameMarketBoard.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameMarketBoard.AppearanceHeader.Options.UseTextOptions = true;
            this.NameMarketBoard.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameMarketBoard.Caption = "Рынок";
            this.NameMarketBoard.Name = "NameMarketBoard";
            this.NameMarketBoard.OptionsColumn.AllowEdit = false;
            this.NameMarketBoard.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.NameMarketBoard.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.NameMarketBoard.RowCount = 2;
            this.NameMarketBoard.RowIndex = 1;
            this.NameMarketBoard.Visible = true;
            this.NameMarketBoard.Width = 63;
            // 
            // gridBand11
            // 
            this.gridBand11.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand11.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand11.Caption = "Принят";
            this.gridBand11.Columns.Add(this.AcceptTime1);
            this.gridBand11.Columns.Add(this.SignTime);
            this.gridBand11.Name = "gridBand11";
            this.gridBand11.VisibleIndex = 4;
            this.gridBand11.Width = 96;
            // 
            // AcceptTime1
            // 
            this.AcceptTime1.AppearanceCell.Options.UseTextOptions = true;
            this.AcceptTime1.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.AcceptTime1.AppearanceHeader.Options.UseTextOptions = true;
            this.AcceptTime1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.AcceptTime1.Caption = "Принята";
            this.AcceptTime1.DisplayFormat.FormatString = "HH:mm:ss";
            this.AcceptTime1.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.AcceptTime1.FieldName = "AcceptTime1";
            this.AcceptTime1.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.AcceptTime1.Name = "AcceptTime1";
            this.AcceptTime1.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.List;
            this.AcceptTime1.OptionsFilter.ImmediateUpdatePopupDateFilterOnCheck = DevExpress.Utils.DefaultBoolean.True;
            this.AcceptTime1.OptionsFilter.ImmediateUpdatePopupDateFilterOnDateChange = DevExpress.Utils.DefaultBoolean.True;
            this.AcceptTime1.OptionsFilter.ShowEmptyDateFilter = true;
            this.AcceptTime1.RowCount = 3;
            this.AcceptTime1.Visible = true;
            this.AcceptTime1.Width = 96;
            // 
            // SignTime
            // 
            this.SignTime.AppearanceCell.Options.UseTextOptions = true;
            this.SignTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SignTime.AppearanceHeader.Options.UseTextOptions = true;
            this.SignTime.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SignTime.Caption = "ДатаПодачи";
            this.SignTime.Name = "SignTime";
            this.SignTime.OptionsColumn.AllowEdit = false;
            this.SignTime.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.SignTime.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.DateSmart;
            this.SignTime.RowCount = 2;
            this.SignTime.RowIndex = 2;
            this.SignTime.Width = 92;
            // 
            // gridBandLogin
            // 
            this.gridBandLogin.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBandLogin.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBandLogin.Caption = "Инициатор\nВхНомер";
            this.gridBandLogin.Columns.Add(this.Login);
            this.gridBandLogin.Columns.Add(this.ClientNumEDocument);
            this.gridBandLogin.Name = "gridBandLogin";
            this.gridBandLogin.VisibleIndex = 5;
            this.gridBandLogin.Width = 49;
            // 
            // Login
            // 
            this.Login.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.Login.AppearanceCell.Options.UseTextOptions = true;
            this.Login.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Login.AppearanceHeader.Options.UseTextOptions = true;
            this.Login.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Login.Caption = "Инициатор";
            this.Login.Name = "Login";
            this.Login.OptionsColumn.AllowEdit = false;
            this.Login.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.Login.RowCount = 3;
            this.Login.Visible = true;
            this.Login.Width = 49;
            // 
            // ClientNumEDocument
            // 
            this.ClientNumEDocument.AppearanceCell.Options.UseTextOptions = true;
            this.ClientNumEDocument.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ClientNumEDocument.AppearanceHeader.Options.UseTextOptions = true;
            this.ClientNumEDocument.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ClientNumEDocument.Caption = "ВхНомер";
            this.ClientNumEDocument.Name = "ClientNumEDocument";
            this.ClientNumEDocument.OptionsColumn.AllowEdit = false;
            this.ClientNumEDocument.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.ClientNumEDocument.RowCount = 2;
            this.ClientNumEDocument.RowIndex = 1;
            this.ClientNumEDocument.Visible = true;
            this.ClientNumEDocument.Width = 49;
            // 
            // gridBandSubAccount
            // 
            this.gridBandSubAccount.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBandSubAccount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBandSubAccount.Caption = "Субсчёт\nВх. №";
            this.gridBandSubAccount.Columns.Add(this.CodeSubAccount);
            this.gridBandSubAccount.Columns.Add(this.NumEDocument);
            this.gridBandSubAccount.Name = "gridBandSubAccount";
            this.gridBandSubAccount.VisibleIndex = 6;
            this.gridBandSubAccount.Width = 73;
            // 
            // CodeSubAccount
            // 
            this.CodeSubAccount.AppearanceCell.Options.UseTextOptions = true;
            this.CodeSubAccount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.CodeSubAccount.AppearanceHeader.Options.UseTextOptions = true;
            this.CodeSubAccount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.CodeSubAccount.Caption = "Субсчёт";
            this.CodeSubAccount.FieldName = "CodeSubAccount";
            this.CodeSubAccount.Name = "CodeSubAccount";
            this.CodeSubAccount.OptionsColumn.AllowEdit = false;
            this.CodeSubAccount.RowCount = 3;
            this.CodeSubAccount.Visible = true;
            this.CodeSubAccount.Width = 73;
            // 
            // NumEDocument
            // 
            this.NumEDocument.AppearanceCell.Options.UseTextOptions = true;
            this.NumEDocument.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NumEDocument.AppearanceHeader.Options.UseTextOptions = true;
            this.NumEDocument.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NumEDocument.Caption = "№Ордера";
            this.NumEDocument.Name = "NumEDocument";
            this.NumEDocument.OptionsColumn.AllowEdit = false;
            this.NumEDocument.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.NumEDocument.OptionsFilter.ImmediateUpdatePopupDateFilterOnCheck = DevExpress.Utils.DefaultBoolean.False;
            this.NumEDocument.RowCount = 2;
            this.NumEDocument.RowIndex = 1;
            this.NumEDocument.Visible = true;
            this.NumEDocument.Width = 73;
            // 
            // gridBand12
            // 
            this.gridBand12.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand12.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand12.Caption = "Срок\nдействия";
            this.gridBand12.Columns.Add(this.IdLifeTime);
            this.gridBand12.Columns.Add(this.WithDrawTime);
            this.gridBand12.Name = "gridBand12";
            this.gridBand12.VisibleIndex = 7;
            this.gridBand12.Width = 63;
            // 
            // IdLifeTime
            // 
            this.IdLifeTime.AppearanceCell.Options.UseTextOptions = true;
            this.IdLifeTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdLifeTime.AppearanceHeader.Options.UseTextOptions = true;
            this.IdLifeTime.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdLifeTime.Caption = "СрокХр";
            this.IdLifeTime.FieldName = "IdLifeTime";
            this.IdLifeTime.Name = "IdLifeTime";
            this.IdLifeTime.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.IdLifeTime.OptionsColumn.AllowIncrementalSearch = false;
            this.IdLifeTime.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.IdLifeTime.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.IdLifeTime.RowCount = 3;
            this.IdLifeTime.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.IdLifeTime.Visible = true;
            this.IdLifeTime.Width = 63;
            // 
            // WithDrawTime
            // 
            this.WithDrawTime.AppearanceCell.Options.UseTextOptions = true;
            this.WithDrawTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.WithDrawTime.AppearanceHeader.Options.UseTextOptions = true;
            this.WithDrawTime.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.WithDrawTime.Caption = "ДатаХр";
            this.WithDrawTime.FieldName = "WithDrawTime";
            this.WithDrawTime.Name = "WithDrawTime";
            this.WithDrawTime.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.DateSmart;
            this.WithDrawTime.RowCount = 2;
            this.WithDrawTime.RowIndex = 1;
            this.WithDrawTime.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.WithDrawTime.Visible = true;
            this.WithDrawTime.Width = 63;
            // 
            // gridBand2
            // 
            this.gridBand2.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand2.Caption = "Приказ\nИнструкция";
            this.gridBand2.Columns.Add(this.BuySell);
            this.gridBand2.Columns.Add(this.IdQuantityType);
            this.gridBand2.Name = "gridBand2";
            this.gridBand2.VisibleIndex = 8;
            this.gridBand2.Width = 44;
            // 
            // BuySell
            // 
            this.BuySell.AppearanceCell.Options.UseTextOptions = true;
            this.BuySell.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.BuySell.AppearanceHeader.Options.UseTextOptions = true;
            this.BuySell.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.BuySell.AppearanceHeader.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            this.BuySell.Caption = "Направление";
            this.BuySell.FieldName = "BuySell";
            this.BuySell.Name = "BuySell";
            this.BuySell.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.BuySell.RowCount = 3;
            this.BuySell.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.BuySell.Visible = true;
            this.BuySell.Width = 44;
            // 
            // IdQuantityType
            // 
            this.IdQuantityType.AppearanceCell.Options.UseTextOptions = true;
            this.IdQuantityType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdQuantityType.AppearanceHeader.Options.UseTextOptions = true;
            this.IdQuantityType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdQuantityType.Caption = "Инструкция";
            this.IdQuantityType.FieldName = "IdQuantityType";
            this.IdQuantityType.Name = "IdQuantityType";
            this.IdQuantityType.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.IdQuantityType.RowCount = 2;
            this.IdQuantityType.RowIndex = 1;
            this.IdQuantityType.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.IdQuantityType.Visible = true;
            this.IdQuantityType.Width = 44;
            // 
            // gridBand4
            // 
            this.gridBand4.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand4.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand4.Caption = "Остаток\nИсполнено";
            this.gridBand4.Columns.Add(this.Rest);
            this.gridBand4.Columns.Add(this.Executed);
            this.gridBand4.Name = "gridBand4";
            this.gridBand4.VisibleIndex = 9;
            this.gridBand4.Width = 59;
            // 
            // Rest
            // 
            this.Rest.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.Rest.AppearanceCell.Options.UseTextOptions = true;
            this.Rest.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Rest.AppearanceHeader.Options.UseTextOptions = true;
            this.Rest.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Rest.Caption = "Остаток";
            this.Rest.Name = "Rest";
            this.Rest.OptionsColumn.AllowEdit = false;
            this.Rest.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.Rest.RowCount = 3;
            this.Rest.Visible = true;
            this.Rest.Width = 59;
            // 
            // Executed
            // 
            this.Executed.AppearanceCell.Options.UseTextOptions = true;
            this.Executed.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.Executed.AppearanceHeader.Options.UseTextOptions = true;
            this.Executed.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Executed.Caption = "Исполнено";
            this.Executed.FieldName = "Executed";
            this.Executed.Name = "Executed";
            this.Executed.OptionsColumn.AllowEdit = false;
            this.Executed.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.Executed.RowCount = 2;
            this.Executed.RowIndex = 1;
            this.Executed.Visible = true;
            this.Executed.Width = 59;
            // 
            // gridBandPriceSign
            // 
            this.gridBandPriceSign.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBandPriceSign.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBandPriceSign.Caption = "@";
            this.gridBandPriceSign.Columns.Add(this.PriceSign);
            this.gridBandPriceSign.Name = "gridBandPriceSign";
            this.gridBandPriceSign.OptionsBand.FixedWidth = true;
            this.gridBandPriceSign.VisibleIndex = 10;
            this.gridBandPriceSign.Width = 30;
            // 
            // PriceSign
            // 
            this.PriceSign.AppearanceCell.Options.UseTextOptions = true;
            this.PriceSign.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.PriceSign.AppearanceHeader.Options.UseTextOptions = true;
            this.PriceSign.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.PriceSign.Caption = "@";
            this.PriceSign.MinWidth = 30;
            this.PriceSign.Name = "PriceSign";
            this.PriceSign.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.PriceSign.OptionsColumn.AllowIncrementalSearch = false;
            this.PriceSign.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.PriceSign.OptionsColumn.AllowSize = false;
            this.PriceSign.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.PriceSign.OptionsColumn.FixedWidth = true;
            this.PriceSign.OptionsFilter.AllowAutoFilter = false;
            this.PriceSign.OptionsFilter.AllowFilter = false;
            this.PriceSign.RowCount = 3;
            this.PriceSign.Visible = true;
            this.PriceSign.Width = 30;
            // 
            // NameObject
            // 
            this.NameObject.AppearanceCell.Options.UseTextOptions = true;
            this.NameObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NameObject.AppearanceHeader.Options.UseTextOptions = true;
            this.NameObject.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.NameObject.Caption = "Выпуск";
            this.NameObject.Name = "NameObject";
            this.NameObject.OptionsColumn.AllowEdit = false;
            this.NameObject.RowCount = 3;
            this.NameObject.Visible = true;
            this.NameObject.Width = 84;
            // 
            // gridBand6
            // 
            this.gridBand6.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand6.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand6.Caption = "Тип\nСтатус";
            this.gridBand6.Columns.Add(this.IdOrderType);
            this.gridBand6.Columns.Add(this.IdOrderStatus);
            this.gridBand6.Name = "gridBand6";
            this.gridBand6.RowCount = 2;
            this.gridBand6.VisibleIndex = 11;
            this.gridBand6.Width = 54;
            // 
            // IdOrderType
            // 
            this.IdOrderType.AppearanceCell.Options.UseTextOptions = true;
            this.IdOrderType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdOrderType.AppearanceHeader.Options.UseTextOptions = true;
            this.IdOrderType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdOrderType.AppearanceHeader.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            this.IdOrderType.Caption = "Тип";
            this.IdOrderType.FieldName = "IdOrderType";
            this.IdOrderType.MinWidth = 35;
            this.IdOrderType.Name = "IdOrderType";
            this.IdOrderType.OptionsColumn.AllowEdit = false;
            this.IdOrderType.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.IdOrderType.RowCount = 3;
            this.IdOrderType.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.IdOrderType.Visible = true;
            this.IdOrderType.Width = 54;
            // 
            // IdOrderStatus
            // 
            this.IdOrderStatus.AppearanceCell.Options.UseTextOptions = true;
            this.IdOrderStatus.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdOrderStatus.AppearanceHeader.Options.UseTextOptions = true;
            this.IdOrderStatus.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdOrderStatus.Caption = "Статус";
            this.IdOrderStatus.FieldName = "IdOrderStatus";
            this.IdOrderStatus.Name = "IdOrderStatus";
            this.IdOrderStatus.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.IdOrderStatus.RowCount = 2;
            this.IdOrderStatus.RowIndex = 1;
            this.IdOrderStatus.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.IdOrderStatus.Visible = true;
            this.IdOrderStatus.Width = 54;
            // 
            // gridBand5
            // 
            this.gridBand5.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand5.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand5.Caption = "Цена";
            this.gridBand5.Columns.Add(this.DisplayPrice);
            this.gridBand5.Columns.Add(this.LimitPrice);
            this.gridBand5.Name = "gridBand5";
            this.gridBand5.VisibleIndex = 12;
            this.gridBand5.Width = 59;
            // 
            // DisplayPrice
            // 
            this.DisplayPrice.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.DisplayPrice.AppearanceCell.Options.UseTextOptions = true;
            this.DisplayPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DisplayPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.DisplayPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DisplayPrice.Caption = "Цена";
            this.DisplayPrice.Name = "DisplayPrice";
            this.DisplayPrice.OptionsColumn.AllowEdit = false;
            this.DisplayPrice.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.DisplayPrice.RowCount = 3;
            this.DisplayPrice.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.DisplayPrice.Visible = true;
            this.DisplayPrice.Width = 59;
            // 
            // LimitPrice
            // 
            this.LimitPrice.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.LimitPrice.AppearanceCell.Options.UseTextOptions = true;
            this.LimitPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.LimitPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.LimitPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.LimitPrice.Caption = "ЦенаЛимит";
            this.LimitPrice.Name = "LimitPrice";
            this.LimitPrice.OptionsColumn.AllowEdit = false;
            this.LimitPrice.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.LimitPrice.RowCount = 3;
            this.LimitPrice.Width = 90;
            // 
            // gridBandDescription
            // 
            this.gridBandDescription.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBandDescription.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBandDescription.Caption = "Примечание";
            this.gridBandDescription.Columns.Add(this.Description1);
            this.gridBandDescription.Columns.Add(this.Description2);
            this.gridBandDescription.Name = "gridBandDescription";
            this.gridBandDescription.VisibleIndex = 13;
            // 
            // Description1
            // 
            this.Description1.AppearanceCell.Options.UseTextOptions = true;
            this.Description1.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Description1.AppearanceHeader.Options.UseTextOptions = true;
            this.Description1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Description1.Caption = "Примечание";
            this.Description1.FieldName = "Description1";
            this.Description1.Name = "Description1";
            this.Description1.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.Description1.OptionsColumn.AllowIncrementalSearch = false;
            this.Description1.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.Description1.OptionsColumn.ShowInExpressionEditor = false;
            this.Description1.OptionsFilter.AllowAutoFilter = false;
            this.Description1.OptionsFilter.AllowFilter = false;
            this.Description1.RowCount = 3;
            this.Description1.Visible = true;
            this.Description1.Width = 70;
            // 
            // Description2
            // 
            this.Description2.AppearanceCell.Options.UseTextOptions = true;
            this.Description2.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Description2.AppearanceHeader.Options.UseTextOptions = true;
            this.Description2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Description2.Caption = "Комментарий";
            this.Description2.FieldName = "Description2";
            this.Description2.Name = "Description2";
            this.Description2.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.Description2.OptionsColumn.AllowIncrementalSearch = false;
            this.Description2.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.Description2.OptionsColumn.ShowInExpressionEditor = false;
            this.Description2.OptionsFilter.AllowAutoFilter = false;
            this.Description2.OptionsFilter.AllowFilter = false;
            this.Description2.RowCount = 2;
            this.Description2.RowIndex = 1;
            this.Description2.Visible = true;
            this.Description2.Width = 70;
            // 
            // gridBandValue
            // 
            this.gridBandValue.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBandValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gridBandValue.Caption = "Объём";
            this.gridBandValue.Columns.Add(this.FullValue);
            this.gridBandValue.Columns.Add(this.FilledValue);
            this.gridBandValue.Name = "gridBandValue";
            this.gridBandValue.VisibleIndex = 14;
            // 
            // FilledValue
            // 
            this.FilledValue.AppearanceCell.Options.UseTextOptions = true;
            this.FilledValue.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.FilledValue.AppearanceHeader.Options.UseTextOptions = true;
            this.FilledValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.FilledValue.Caption = "Объём исполненный";
            this.FilledValue.DisplayFormat.FormatString = "n2";
            this.FilledValue.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.FilledValue.FieldName = "FilledValue";
            this.FilledValue.Name = "FilledValue";
            this.FilledValue.OptionsColumn.AllowEdit = false;
            this.FilledValue.RowCount = 3;
            this.FilledValue.Visible = true;
            this.FilledValue.Width = 140;
            // 
            // FullValue
            // 
            this.FullValue.AppearanceCell.Options.UseTextOptions = true;
            this.FullValue.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.FullValue.AppearanceHeader.Options.UseTextOptions = true;
            this.FullValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.FullValue.Caption = "Объём полный";
            this.FullValue.DisplayFormat.FormatString = "n2";
            this.FullValue.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.FullValue.FieldName = "FullValue";
            this.FullValue.Name = "FullValue";
            this.FullValue.OptionsColumn.AllowEdit = false;
            this.FullValue.RowCount = 2;
            this.FullValue.RowIndex = 1;
            this.FullValue.Visible = true;
            this.FullValue.Width = 140;
            // 
            // Quantity
            // 
            this.Quantity.AppearanceCell.Options.UseTextOptions = true;
            this.Quantity.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Quantity.AppearanceHeader.Options.UseTextOptions = true;
            this.Quantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Quantity.Caption = "Кол-во";
            this.Quantity.Name = "Quantity";
            this.Quantity.OptionsColumn.AllowEdit = false;
            this.Quantity.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.Quantity.RowIndex = 1;
            this.Quantity.Width = 53;
            // 
            // Comment
            // 
            this.Comment.AppearanceCell.Options.UseTextOptions = true;
            this.Comment.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Comment.AppearanceHeader.Options.UseTextOptions = true;
            this.Comment.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Comment.Caption = "Коммент";
            this.Comment.Name = "Comment";
            this.Comment.OptionsColumn.AllowEdit = false;
            this.Comment.OptionsColumn.AllowSize = false;
            this.Comment.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.Comment.OptionsColumn.ShowInExpressionEditor = false;
            this.Comment.OptionsFilter.AllowAutoFilter = false;
            this.Comment.OptionsFilter.AllowFilter = false;
            this.Comment.RowCount = 3;
            this.Comment.RowIndex = 3;
            this.Comment.Width = 110;
            // 
            // IdObject
            // 
            this.IdObject.AppearanceCell.Options.UseTextOptions = true;
            this.IdObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdObject.AppearanceHeader.Options.UseTextOptions = true;
            this.IdObject.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdObject.Caption = "IdObject";
            this.IdObject.Name = "IdObject";
            this.IdObject.OptionsColumn.AllowEdit = false;
            this.IdObject.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.IdObject.OptionsColumn.ShowInCustomizationForm = false;
            this.IdObject.OptionsColumn.ShowInExpressionEditor = false;
            this.IdObject.RowIndex = 1;
            this.IdObject.Width = 54;
            // 
            // IdMarketBoard
            // 
            this.IdMarketBoard.AppearanceCell.Options.UseTextOptions = true;
            this.IdMarketBoard.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdMarketBoard.AppearanceHeader.Options.UseTextOptions = true;
            this.IdMarketBoard.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdMarketBoard.Caption = "IdMarketBoard";
            this.IdMarketBoard.Name = "IdMarketBoard";
            this.IdMarketBoard.OptionsColumn.AllowEdit = false;
            this.IdMarketBoard.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.IdMarketBoard.OptionsColumn.ShowCaption = false;
            this.IdMarketBoard.OptionsColumn.ShowInCustomizationForm = false;
            this.IdMarketBoard.OptionsColumn.ShowInExpressionEditor = false;
            this.IdMarketBoard.RowIndex = 1;
            this.IdMarketBoard.Width = 83;
            // 
            // ClientOrderNum
            // 
            this.ClientOrderNum.AppearanceCell.Options.UseTextOptions = true;
            this.ClientOrderNum.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ClientOrderNum.AppearanceHeader.Options.UseTextOptions = true;
            this.ClientOrderNum.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ClientOrderNum.Caption = "ClientOrderNum";
            this.ClientOrderNum.Name = "ClientOrderNum";
            this.ClientOrderNum.OptionsColumn.AllowEdit = false;
            this.ClientOrderNum.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.ClientOrderNum.OptionsColumn.ShowInCustomizationForm = false;
            this.ClientOrderNum.OptionsColumn.ShowInExpressionEditor = false;
            this.ClientOrderNum.RowIndex = 1;
            // 
            // SignTime2
            // 
            this.SignTime2.AppearanceCell.Options.UseTextOptions = true;
            this.SignTime2.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SignTime2.AppearanceHeader.Options.UseTextOptions = true;
            this.SignTime2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SignTime2.Caption = "ВремяПодачи";
            this.SignTime2.DisplayFormat.FormatString = "HH:mm:ss.fff";
            this.SignTime2.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.SignTime2.Name = "SignTime2";
            this.SignTime2.OptionsColumn.AllowEdit = false;
            this.SignTime2.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.List;
            this.SignTime2.RowIndex = 2;
            // 
            // StopPrice
            // 
            this.StopPrice.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 12F);
            this.StopPrice.AppearanceCell.Options.UseTextOptions = true;
            this.StopPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.StopPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.StopPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.StopPrice.Caption = "ЦенаСтоп";
            this.StopPrice.Name = "StopPrice";
            this.StopPrice.OptionsColumn.AllowEdit = false;
            this.StopPrice.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.StopPrice.RowCount = 3;
            this.StopPrice.Visible = true;
            this.StopPrice.Width = 90;
            // 
            // IdRazdel
            // 
            this.IdRazdel.AppearanceCell.BackColor = System.Drawing.Color.White;
            this.IdRazdel.AppearanceCell.Options.UseBackColor = true;
            this.IdRazdel.AppearanceCell.Options.UseTextOptions = true;
            this.IdRazdel.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdRazdel.AppearanceHeader.Options.UseTextOptions = true;
            this.IdRazdel.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdRazdel.Caption = "IdRazdel";
            this.IdRazdel.Name = "IdRazdel";
            this.IdRazdel.OptionsColumn.AllowEdit = false;
            this.IdRazdel.OptionsColumn.ShowInCustomizationForm = false;
            this.IdRazdel.OptionsColumn.ShowInExpressionEditor = false;
            this.IdRazdel.RowIndex = 1;
            // 
            // DeltaClient
            // 
            this.DeltaClient.AppearanceCell.Options.UseTextOptions = true;
            this.DeltaClient.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DeltaClient.AppearanceHeader.Options.UseTextOptions = true;
            this.DeltaClient.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DeltaClient.Caption = "∆t";
            this.DeltaClient.DisplayFormat.FormatString = "n1";
            this.DeltaClient.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.DeltaClient.Name = "DeltaClient";
            this.DeltaClient.OptionsColumn.AllowEdit = false;
            this.DeltaClient.OptionsColumn.ShowInCustomizationForm = false;
            this.DeltaClient.OptionsColumn.ShowInExpressionEditor = false;
            this.DeltaClient.RowIndex = 1;
            this.DeltaClient.Width = 37;
            // 
            // DeltaSign
            // 
            this.DeltaSign.AppearanceHeader.Options.UseTextOptions = true;
            this.DeltaSign.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DeltaSign.Caption = "∆sign";
            this.DeltaSign.DisplayFormat.FormatString = "n1";
            this.DeltaSign.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.DeltaSign.Name = "DeltaSign";
            this.DeltaSign.OptionsColumn.AllowEdit = false;
            this.DeltaSign.OptionsColumn.ShowInCustomizationForm = false;
            this.DeltaSign.OptionsColumn.ShowInExpressionEditor = false;
            this.DeltaSign.RowIndex = 1;
            // 
            // ExtOrderNum
            // 
            this.ExtOrderNum.AppearanceCell.Options.UseTextOptions = true;
            this.ExtOrderNum.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ExtOrderNum.AppearanceHeader.Options.UseTextOptions = true;
            this.ExtOrderNum.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ExtOrderNum.Caption = "#Бирж";
            this.ExtOrderNum.Name = "ExtOrderNum";
            this.ExtOrderNum.RowCount = 2;
            this.ExtOrderNum.RowIndex = 2;
            this.ExtOrderNum.Width = 124;
            // 
            // DeltaW
            // 
            this.DeltaW.AppearanceCell.Options.UseTextOptions = true;
            this.DeltaW.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DeltaW.AppearanceHeader.Options.UseTextOptions = true;
            this.DeltaW.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.DeltaW.Caption = "∆W";
            this.DeltaW.DisplayFormat.FormatString = "n1";
            this.DeltaW.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.DeltaW.Name = "DeltaW";
            this.DeltaW.OptionsColumn.ShowInCustomizationForm = false;
            this.DeltaW.OptionsColumn.ShowInExpressionEditor = false;
            this.DeltaW.RowIndex = 1;
            // 
            // OpenQuantity
            // 
            this.OpenQuantity.AppearanceHeader.Options.UseTextOptions = true;
            this.OpenQuantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.OpenQuantity.Caption = "OpenQuantity";
            this.OpenQuantity.Name = "OpenQuantity";
            this.OpenQuantity.OptionsColumn.ShowInCustomizationForm = false;
            this.OpenQuantity.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // AcceptTime2
            // 
            this.AcceptTime2.AppearanceCell.Options.UseTextOptions = true;
            this.AcceptTime2.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.AcceptTime2.AppearanceHeader.Options.UseTextOptions = true;
            this.AcceptTime2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.AcceptTime2.Caption = "ДатаПр";
            this.AcceptTime2.DisplayFormat.FormatString = "dd.MM.yyyy";
            this.AcceptTime2.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.AcceptTime2.FieldName = "AcceptTime2";
            this.AcceptTime2.Name = "AcceptTime2";
            this.AcceptTime2.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.DateSmart;
            this.AcceptTime2.RowCount = 2;
            this.AcceptTime2.RowIndex = 1;
            this.AcceptTime2.Visible = true;
            this.AcceptTime2.Width = 96;
            // 
            // IdPriceType
            // 
            this.IdPriceType.AppearanceHeader.Options.UseTextOptions = true;
            this.IdPriceType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdPriceType.Caption = "IdPriceType";
            this.IdPriceType.Name = "IdPriceType";
            this.IdPriceType.OptionsColumn.ShowInCustomizationForm = false;
            this.IdPriceType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // LimitLevelAlternative
            // 
            this.LimitLevelAlternative.AppearanceCell.Options.UseTextOptions = true;
            this.LimitLevelAlternative.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.LimitLevelAlternative.AppearanceHeader.Options.UseTextOptions = true;
            this.LimitLevelAlternative.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.LimitLevelAlternative.Caption = "LimitLevelAlternative";
            this.LimitLevelAlternative.Name = "LimitLevelAlternative";
            this.LimitLevelAlternative.OptionsColumn.ShowInCustomizationForm = false;
            this.LimitLevelAlternative.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // ActivateIdFiInstrument
            // 
            this.ActivateIdFiInstrument.AppearanceCell.Options.UseTextOptions = true;
            this.ActivateIdFiInstrument.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ActivateIdFiInstrument.AppearanceHeader.Options.UseTextOptions = true;
            this.ActivateIdFiInstrument.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ActivateIdFiInstrument.Caption = "ActivateIdFiInstrument";
            this.ActivateIdFiInstrument.Name = "ActivateIdFiInstrument";
            this.ActivateIdFiInstrument.OptionsColumn.ShowInCustomizationForm = false;
            this.ActivateIdFiInstrument.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IdFiActivate
            // 
            this.IdFiActivate.AppearanceHeader.Options.UseTextOptions = true;
            this.IdFiActivate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdFiActivate.Caption = "IdFiActivate";
            this.IdFiActivate.Name = "IdFiActivate";
            this.IdFiActivate.OptionsColumn.ShowInCustomizationForm = false;
            this.IdFiActivate.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // Contragent
            // 
            this.Contragent.AppearanceCell.Options.UseTextOptions = true;
            this.Contragent.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Contragent.AppearanceHeader.Options.UseTextOptions = true;
            this.Contragent.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Contragent.Caption = "Контрагент";
            this.Contragent.Name = "Contragent";
            this.Contragent.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.Contragent.Visible = true;
            // 
            // ActivationPriceDirection
            // 
            this.ActivationPriceDirection.AppearanceCell.Options.UseTextOptions = true;
            this.ActivationPriceDirection.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ActivationPriceDirection.AppearanceHeader.Options.UseTextOptions = true;
            this.ActivationPriceDirection.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ActivationPriceDirection.Caption = "ActivationPriceDirection";
            this.ActivationPriceDirection.Name = "ActivationPriceDirection";
            this.ActivationPriceDirection.OptionsColumn.ShowInCustomizationForm = false;
            this.ActivationPriceDirection.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IdPriceControlType
            // 
            this.IdPriceControlType.AppearanceCell.Options.UseTextOptions = true;
            this.IdPriceControlType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdPriceControlType.AppearanceHeader.Options.UseTextOptions = true;
            this.IdPriceControlType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdPriceControlType.Caption = "IdPriceControlType";
            this.IdPriceControlType.FieldName = "IdPriceControlType";
            this.IdPriceControlType.Name = "IdPriceControlType";
            this.IdPriceControlType.OptionsColumn.ShowInCustomizationForm = false;
            this.IdPriceControlType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // OCOGroup
            // 
            this.OCOGroup.AppearanceHeader.Options.UseTextOptions = true;
            this.OCOGroup.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.OCOGroup.Caption = "OCOGroup";
            this.OCOGroup.Name = "OCOGroup";
            this.OCOGroup.OptionsColumn.ShowInCustomizationForm = false;
            this.OCOGroup.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // RefundRate
            // 
            this.RefundRate.AppearanceCell.Options.UseTextOptions = true;
            this.RefundRate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.RefundRate.AppearanceHeader.Options.UseTextOptions = true;
            this.RefundRate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.RefundRate.Caption = "RefundRate";
            this.RefundRate.Name = "RefundRate";
            this.RefundRate.OptionsColumn.ShowInCustomizationForm = false;
            this.RefundRate.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // CodeSettleCode
            // 
            this.CodeSettleCode.AppearanceCell.Options.UseTextOptions = true;
            this.CodeSettleCode.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.CodeSettleCode.AppearanceHeader.Options.UseTextOptions = true;
            this.CodeSettleCode.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.CodeSettleCode.Caption = "CodeSettleCode";
            this.CodeSettleCode.FieldName = "CodeSettleCode";
            this.CodeSettleCode.Name = "CodeSettleCode";
            this.CodeSettleCode.OptionsColumn.ShowInCustomizationForm = false;
            this.CodeSettleCode.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // LowerDiscount
            // 
            this.LowerDiscount.AppearanceCell.Options.UseTextOptions = true;
            this.LowerDiscount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.LowerDiscount.AppearanceHeader.Options.UseTextOptions = true;
            this.LowerDiscount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.LowerDiscount.Caption = "LowerDiscount";
            this.LowerDiscount.Name = "LowerDiscount";
            this.LowerDiscount.OptionsColumn.ShowInCustomizationForm = false;
            this.LowerDiscount.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // UpperDiscount
            // 
            this.UpperDiscount.AppearanceCell.Options.UseTextOptions = true;
            this.UpperDiscount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.UpperDiscount.AppearanceHeader.Options.UseTextOptions = true;
            this.UpperDiscount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.UpperDiscount.Caption = "UpperDiscount";
            this.UpperDiscount.Name = "UpperDiscount";
            this.UpperDiscount.OptionsColumn.ShowInCustomizationForm = false;
            this.UpperDiscount.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IdDocumentType
            // 
            this.IdDocumentType.AppearanceCell.Options.UseTextOptions = true;
            this.IdDocumentType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdDocumentType.AppearanceHeader.Options.UseTextOptions = true;
            this.IdDocumentType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdDocumentType.Caption = "IdDocumentType";
            this.IdDocumentType.Name = "IdDocumentType";
            this.IdDocumentType.OptionsColumn.ShowInCustomizationForm = false;
            this.IdDocumentType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IdExecutionType
            // 
            this.IdExecutionType.AppearanceCell.Options.UseTextOptions = true;
            this.IdExecutionType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdExecutionType.AppearanceHeader.Options.UseTextOptions = true;
            this.IdExecutionType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdExecutionType.Caption = "IdExecutionType";
            this.IdExecutionType.Name = "IdExecutionType";
            this.IdExecutionType.OptionsColumn.ShowInCustomizationForm = false;
            this.IdExecutionType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // NumEDocumentBase
            // 
            this.NumEDocumentBase.AppearanceCell.Options.UseTextOptions = true;
            this.NumEDocumentBase.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NumEDocumentBase.AppearanceHeader.Options.UseTextOptions = true;
            this.NumEDocumentBase.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NumEDocumentBase.Caption = "NumEDocumentBase";
            this.NumEDocumentBase.Name = "NumEDocumentBase";
            this.NumEDocumentBase.OptionsColumn.ShowInCustomizationForm = false;
            this.NumEDocumentBase.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IdSubAccount
            // 
            this.IdSubAccount.AppearanceCell.Options.UseTextOptions = true;
            this.IdSubAccount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdSubAccount.AppearanceHeader.Options.UseTextOptions = true;
            this.IdSubAccount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.IdSubAccount.Caption = IdSubAccountColumnName;
            this.IdSubAccount.Name = IdSubAccountColumnName;
            this.IdSubAccount.OptionsColumn.ShowInCustomizationForm = false;
            this.IdSubAccount.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // AcceptTime
            // 
            this.AcceptTime.Caption = "AcceptTime";
            this.AcceptTime.FieldName = "AcceptTime";
            this.AcceptTime.Name = "AcceptTime";
            // 
            // gridBand8
            // 
            this.gridBand8.AppearanceHeader.Options.UseTextOptions = true;
            this.gridBand8.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridBand8.Caption = "Исполнить";
            this.gridBand8.Columns.Add(this.MKT);
            this.gridBand8.CustomizationCaption = "MKT";
            this.gridBand8.Name = "gridBand8";
            this.gridBand8.OptionsBand.FixedWidth = true;
            this.gridBand8.OptionsBand.ShowCaption = false;
            this.gridBand8.Visible = false;
            this.gridBand8.VisibleIndex = -1;
            this.gridBand8.Width = 40;
            // 
            // MKT
            // 
            this.MKT.AppearanceHeader.Options.UseTextOptions = true;
            this.MKT.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.MKT.Caption = "Исполнить по рынку / отправить";
            this.MKT.FieldName = "MKT";
            this.MKT.MinWidth = 40;
            this.MKT.Name = "MKT";
            this.MKT.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.MKT.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.MKT.OptionsColumn.AllowSize = false;
            this.MKT.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.MKT.OptionsColumn.FixedWidth = true;
            this.MKT.OptionsColumn.ShowCaption = false;
            this.MKT.OptionsColumn.ShowInExpressionEditor = false;
            this.MKT.OptionsFilter.AllowAutoFilter = false;
            this.MKT.OptionsFilter.AllowFilter = false;
            this.MKT.RowCount = 5;
            this.MKT.Width = 40;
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
            this.popupMenuGrouping.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuGrouping_BeforePopup);
            // 
            // bciGroupNone
            // 
            this.bciGroupNone.Caption = "Нет группировки";
            this.bciGroupNone.Id = 0;
            this.bciGroupNone.Name = "bciGroupNone";
            this.bciGroupNone.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.bciGroupNone_CheckedChanged);
            // 
            // bciGroupByAccount
            // 
            this.bciGroupByAccount.Caption = "Счет";
            this.bciGroupByAccount.Id = 1;
            this.bciGroupByAccount.Name = "bciGroupByAccount";
            this.bciGroupByAccount.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.bciGroupNone_CheckedChanged);
            // 
            // bciGroupBySybaccount
            // 
            this.bciGroupBySybaccount.Caption = "Субсчёт";
            this.bciGroupBySybaccount.Id = 2;
            this.bciGroupBySybaccount.Name = "bciGroupBySybaccount";
            this.bciGroupBySybaccount.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.bciGroupNone_CheckedChanged);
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
            this.bciGroupBySybaccount,
            this.barButtonItem1,
            this.barButtonItem2,
            this.barButtonItem3,
            this.barButtonItem4,
            this.barButtonItem5,
            this.barButtonItem6,
            this.barEditItem3});
            this.barManager1.MaxItemId = 13;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemTextEdit2,
            this.repositoryItemButtonEdit1});
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(722, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 516);
            this.barDockControlBottom.Size = new System.Drawing.Size(722, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 516);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(722, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 516);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "+ 1";
            this.barButtonItem1.Id = 3;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.Tag = 1;
            this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editOrder_ItemClick);
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Caption = "- 1";
            this.barButtonItem2.Id = 4;
            this.barButtonItem2.Name = "barButtonItem2";
            this.barButtonItem2.Tag = -1;
            this.barButtonItem2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editOrder_ItemClick);
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Caption = "+ 5";
            this.barButtonItem3.Id = 5;
            this.barButtonItem3.Name = "barButtonItem3";
            this.barButtonItem3.Tag = 5;
            this.barButtonItem3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editOrder_ItemClick);
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.Caption = "+ 10";
            this.barButtonItem4.Id = 6;
            this.barButtonItem4.Name = "barButtonItem4";
            this.barButtonItem4.Tag = 10;
            this.barButtonItem4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editOrder_ItemClick);
            // 
            // barButtonItem5
            // 
            this.barButtonItem5.Caption = "- 5";
            this.barButtonItem5.Id = 7;
            this.barButtonItem5.Name = "barButtonItem5";
            this.barButtonItem5.Tag = -5;
            this.barButtonItem5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editOrder_ItemClick);
            // 
            // barButtonItem6
            // 
            this.barButtonItem6.Caption = "- 10";
            this.barButtonItem6.Id = 8;
            this.barButtonItem6.Name = "barButtonItem6";
            this.barButtonItem6.Tag = -10;
            this.barButtonItem6.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editOrder_ItemClick);
            // 
            // barEditItem3
            // 
            this.barEditItem3.Caption = "Цена";
            this.barEditItem3.Edit = this.repositoryItemButtonEdit1;
            this.barEditItem3.EditWidth = 80;
            this.barEditItem3.Id = 12;
            this.barEditItem3.Name = "barEditItem3";
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Left)});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemTextEdit2
            // 
            this.repositoryItemTextEdit2.AutoHeight = false;
            this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            // 
            // xtraTabControl
            // 
            this.xtraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl.Location = new System.Drawing.Point(0, 54);
            this.xtraTabControl.Name = "xtraTabControl";
            this.xtraTabControl.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl.Size = new System.Drawing.Size(722, 462);
            this.xtraTabControl.TabIndex = 32;
            this.xtraTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage2});
            this.xtraTabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl1_SelectedPageChanged);
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.statusFilterPopup);
            this.xtraTabPage1.Controls.Add(this.gridControl);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(716, 434);
            this.xtraTabPage1.Text = "xtraTabPage1";
            // 
            // statusFilterPopup
            // 
            this.statusFilterPopup.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.statusFilterPopup.CloseOnLostFocus = false;
            this.statusFilterPopup.Controls.Add(this.filterOkButton);
            this.statusFilterPopup.Controls.Add(this.checkFilterStatus);
            this.statusFilterPopup.Location = new System.Drawing.Point(7, 195);
            this.statusFilterPopup.Name = "statusFilterPopup";
            this.statusFilterPopup.Size = new System.Drawing.Size(190, 73);
            this.statusFilterPopup.TabIndex = 38;
            this.statusFilterPopup.Visible = false;
            // 
            // filterOkButton
            // 
            this.filterOkButton.Location = new System.Drawing.Point(112, 42);
            this.filterOkButton.Name = "filterOkButton";
            this.filterOkButton.Size = new System.Drawing.Size(71, 24);
            this.filterOkButton.TabIndex = 11;
            this.filterOkButton.Text = "ОК";
            this.filterOkButton.Click += new System.EventHandler(this.filterOkButton_Click);
            // 
            // checkFilterStatus
            // 
            this.checkFilterStatus.Location = new System.Drawing.Point(11, 10);
            this.checkFilterStatus.Name = "checkFilterStatus";
            this.checkFilterStatus.Properties.Caption = "Статус";
            this.checkFilterStatus.Size = new System.Drawing.Size(65, 19);
            this.checkFilterStatus.TabIndex = 3;
            this.checkFilterStatus.CheckedChanged += new System.EventHandler(this.checkFilterStatus_CheckedChanged);
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new System.Drawing.Size(716, 434);
            this.xtraTabPage2.Text = "xtraTabPage2";
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.panelControlStatusFilter);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(722, 54);
            this.panelControl2.TabIndex = 33;
            // 
            // panelControlStatusFilter
            // 
            this.panelControlStatusFilter.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlStatusFilter.Controls.Add(this.tableLayoutPanel1);
            this.panelControlStatusFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControlStatusFilter.Location = new System.Drawing.Point(2, 2);
            this.panelControlStatusFilter.Name = "panelControlStatusFilter";
            this.panelControlStatusFilter.Size = new System.Drawing.Size(718, 25);
            this.panelControlStatusFilter.TabIndex = 30;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.Controls.Add(this.isActive, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.isRejected, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.isFilled, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.isParked, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.isCanceled, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(718, 25);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // isActive
            // 
            this.isActive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isActive.Location = new System.Drawing.Point(3, 3);
            this.isActive.MenuManager = this.barManager1;
            this.isActive.Name = "isActive";
            this.isActive.Properties.AllowFocused = false;
            this.isActive.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.isActive.Properties.Caption = "Активные <color=255, 0, 0><b>(0)";
            this.isActive.Size = new System.Drawing.Size(137, 19);
            this.isActive.TabIndex = 0;
            this.isActive.CheckedChanged += new System.EventHandler(this.Condition_CheckedChanged);
            // 
            // isRejected
            // 
            this.isRejected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isRejected.Location = new System.Drawing.Point(575, 3);
            this.isRejected.MenuManager = this.barManager1;
            this.isRejected.Name = "isRejected";
            this.isRejected.Properties.AllowFocused = false;
            this.isRejected.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.isRejected.Properties.Caption = "Отклонены";
            this.isRejected.Size = new System.Drawing.Size(140, 19);
            this.isRejected.TabIndex = 5;
            this.isRejected.CheckedChanged += new System.EventHandler(this.Condition_CheckedChanged);
            // 
            // isFilled
            // 
            this.isFilled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isFilled.Location = new System.Drawing.Point(289, 3);
            this.isFilled.MenuManager = this.barManager1;
            this.isFilled.Name = "isFilled";
            this.isFilled.Properties.AllowFocused = false;
            this.isFilled.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.isFilled.Properties.Caption = "Исполнены";
            this.isFilled.Size = new System.Drawing.Size(137, 19);
            this.isFilled.TabIndex = 3;
            this.isFilled.CheckedChanged += new System.EventHandler(this.Condition_CheckedChanged);
            // 
            // isParked
            // 
            this.isParked.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isParked.Location = new System.Drawing.Point(432, 3);
            this.isParked.MenuManager = this.barManager1;
            this.isParked.Name = "isParked";
            this.isParked.Properties.AllowFocused = false;
            this.isParked.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.isParked.Properties.Caption = "Ожидают";
            this.isParked.Size = new System.Drawing.Size(137, 19);
            this.isParked.TabIndex = 2;
            this.isParked.CheckedChanged += new System.EventHandler(this.Condition_CheckedChanged);
            // 
            // isCanceled
            // 
            this.isCanceled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isCanceled.Location = new System.Drawing.Point(146, 3);
            this.isCanceled.MenuManager = this.barManager1;
            this.isCanceled.Name = "isCanceled";
            this.isCanceled.Properties.AllowFocused = false;
            this.isCanceled.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.isCanceled.Properties.Caption = "Отозваны";
            this.isCanceled.Size = new System.Drawing.Size(137, 19);
            this.isCanceled.TabIndex = 4;
            this.isCanceled.CheckedChanged += new System.EventHandler(this.Condition_CheckedChanged);
            // 
            // popupMenuPrice
            // 
            this.popupMenuPrice.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem3),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem4),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem2, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem5),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem6),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, false, this.barEditItem3, true)});
            this.popupMenuPrice.Manager = this.barManager1;
            this.popupMenuPrice.Name = "popupMenuPrice";
            // 
            // OrdersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.InfoPopus = new System.Collections.Generic.List<string>();
            this.Name = "OrdersControl";
            this.Size = new System.Drawing.Size(722, 516);
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuGrouping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).EndInit();
            this.xtraTabControl.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusFilterPopup)).EndInit();
            this.statusFilterPopup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkFilterStatus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControlStatusFilter)).EndInit();
            this.panelControlStatusFilter.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.isActive.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.isRejected.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.isFilled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.isParked.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.isCanceled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuPrice)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
