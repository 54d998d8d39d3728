namespace GUI.MAT
{
	partial class CreateTrendRobot
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.repositoryItemLookUpEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
			this.repositoryItemLookUpEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
			this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
			this.panelRight = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.treeListLookUpEditLines = new DevExpress.XtraEditors.TreeListLookUpEdit();
			this.treeList1 = new DevExpress.XtraTreeList.TreeList();
			this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.gridControl1 = new DevExpress.XtraGrid.GridControl();
			this.cardView1 = new DevExpress.XtraGrid.Views.Card.CardView();
			this.gcTrendLine = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcCrossType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcCommand = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcStop = new DevExpress.XtraGrid.Columns.GridColumn();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.rbClose = new System.Windows.Forms.RadioButton();
			this.rbInside = new System.Windows.Forms.RadioButton();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panelStopTypes = new System.Windows.Forms.Panel();
			this.rbDoNotStop = new System.Windows.Forms.RadioButton();
			this.rbAfterOpenAndStop = new System.Windows.Forms.RadioButton();
			this.rbAfterOpen = new System.Windows.Forms.RadioButton();
			this.rbAfterClose = new System.Windows.Forms.RadioButton();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.dropDownButtonCreate = new DevExpress.XtraEditors.DropDownButton();
			this.sbOpenEditor = new DevExpress.XtraEditors.SimpleButton();
			this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
			this.popupMenuCreate = new DevExpress.XtraBars.PopupMenu();
			this.barManager1 = new DevExpress.XtraBars.BarManager();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.barButtonItemCreate = new DevExpress.XtraBars.BarButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEdit3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
			this.panelRight.SuspendLayout();
			this.panel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeListLookUpEditLines.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cardView1)).BeginInit();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panelStopTypes.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.popupMenuCreate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// repositoryItemLookUpEdit1
			// 
			this.repositoryItemLookUpEdit1.AutoHeight = false;
			this.repositoryItemLookUpEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.repositoryItemLookUpEdit1.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
			new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "Name")});
			this.repositoryItemLookUpEdit1.DropDownRows = 8;
			this.repositoryItemLookUpEdit1.Name = "repositoryItemLookUpEdit1";
			this.repositoryItemLookUpEdit1.ShowFooter = false;
			this.repositoryItemLookUpEdit1.ShowHeader = false;
			this.repositoryItemLookUpEdit1.EditValueChanged += new System.EventHandler(this.repositoryItemLookUpEdit1_EditValueChanged);
			// 
			// repositoryItemLookUpEdit3
			// 
			this.repositoryItemLookUpEdit3.AutoHeight = false;
			this.repositoryItemLookUpEdit3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.repositoryItemLookUpEdit3.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
			new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "Name")});
			this.repositoryItemLookUpEdit3.Name = "repositoryItemLookUpEdit3";
			this.repositoryItemLookUpEdit3.ShowFooter = false;
			this.repositoryItemLookUpEdit3.ShowHeader = false;
			this.repositoryItemLookUpEdit3.EditValueChanged += new System.EventHandler(this.repositoryItemLookUpEdit3_EditValueChanged);
			// 
			// repositoryItemButtonEdit1
			// 
			this.repositoryItemButtonEdit1.AutoHeight = false;
			this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis),
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
			this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
			this.repositoryItemButtonEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.repositoryItemButtonEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEdit1_ButtonClick);
			this.repositoryItemButtonEdit1.Click += new System.EventHandler(this.repositoryItemButtonEdit1_Click);
			// 
			// pictureEdit1
			// 
			this.pictureEdit1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureEdit1.Location = new System.Drawing.Point(0, 0);
			this.pictureEdit1.Name = "pictureEdit1";
			this.pictureEdit1.Properties.AllowFocused = false;
			this.pictureEdit1.Properties.AllowScrollViaMouseDrag = true;
			this.pictureEdit1.Properties.AllowZoomOnMouseWheel = DevExpress.Utils.DefaultBoolean.True;
			this.pictureEdit1.Properties.PictureInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
			this.pictureEdit1.Properties.ShowScrollBars = true;
			this.pictureEdit1.Properties.ShowZoomSubMenu = DevExpress.Utils.DefaultBoolean.True;
			this.pictureEdit1.Properties.ZoomAccelerationFactor = 1D;
			this.pictureEdit1.Properties.ZoomingOperationMode = DevExpress.XtraEditors.Repository.ZoomingOperationMode.MouseWheel;
			this.pictureEdit1.Size = new System.Drawing.Size(718, 587);
			this.pictureEdit1.TabIndex = 0;
			this.pictureEdit1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureEdit1_MouseClick);
			// 
			// panelRight
			// 
			this.panelRight.Controls.Add(this.panel5);
			this.panelRight.Controls.Add(this.panel3);
			this.panelRight.Controls.Add(this.panel4);
			this.panelRight.Controls.Add(this.panel2);
			this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelRight.Location = new System.Drawing.Point(718, 0);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new System.Drawing.Size(304, 587);
			this.panelRight.TabIndex = 1;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.label2);
			this.panel5.Controls.Add(this.treeListLookUpEditLines);
			this.panel5.Controls.Add(this.gridControl1);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point(0, 50);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(304, 320);
			this.panel5.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(5, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(296, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "2. Выберите линию и создайте правило торговли по ней";
			// 
			// treeListLookUpEditLines
			// 
			this.treeListLookUpEditLines.EditValue = "";
			this.treeListLookUpEditLines.Location = new System.Drawing.Point(7, 32);
			this.treeListLookUpEditLines.Name = "treeListLookUpEditLines";
			this.treeListLookUpEditLines.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.treeListLookUpEditLines.Properties.NullText = "[Выберите линию]";
			this.treeListLookUpEditLines.Properties.TreeList = this.treeList1;
			this.treeListLookUpEditLines.Size = new System.Drawing.Size(290, 20);
			this.treeListLookUpEditLines.TabIndex = 3;
			this.treeListLookUpEditLines.QueryCloseUp += new System.ComponentModel.CancelEventHandler(this.TreeListLookUpEditLines_QueryCloseUp);
			this.treeListLookUpEditLines.Popup += new System.EventHandler(this.TreeListLookUpEditLines_Popup);
			this.treeListLookUpEditLines.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.TreeListLookUpEditLines_CloseUp);
			// 
			// treeList1
			// 
			this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.treeListColumn3});
			this.treeList1.KeyFieldName = "Id";
			this.treeList1.Location = new System.Drawing.Point(0, 0);
			this.treeList1.Name = "treeList1";
			this.treeList1.OptionsBehavior.EnableFiltering = true;
			this.treeList1.OptionsView.ShowBandsMode = DevExpress.Utils.DefaultBoolean.False;
			this.treeList1.OptionsView.ShowIndentAsRowStyle = true;
			this.treeList1.OptionsView.ShowIndicator = false;
			this.treeList1.ParentFieldName = "ParentId";
			this.treeList1.Size = new System.Drawing.Size(400, 200);
			this.treeList1.TabIndex = 0;
			// 
			// treeListColumn3
			// 
			this.treeListColumn3.Caption = " ";
			this.treeListColumn3.FieldName = "Name";
			this.treeListColumn3.Name = "treeListColumn3";
			this.treeListColumn3.OptionsColumn.AllowEdit = false;
			this.treeListColumn3.OptionsColumn.AllowMove = false;
			this.treeListColumn3.OptionsColumn.AllowSort = false;
			this.treeListColumn3.Visible = true;
			this.treeListColumn3.VisibleIndex = 0;
			// 
			// gridControl1
			// 
			this.gridControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.gridControl1.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
			this.gridControl1.EmbeddedNavigator.Buttons.Edit.Visible = false;
			this.gridControl1.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
			this.gridControl1.EmbeddedNavigator.Buttons.First.Visible = false;
			this.gridControl1.EmbeddedNavigator.Buttons.Last.Visible = false;
			this.gridControl1.EmbeddedNavigator.Buttons.Next.Visible = false;
			this.gridControl1.EmbeddedNavigator.Buttons.NextPage.Visible = false;
			this.gridControl1.EmbeddedNavigator.Buttons.Prev.Visible = false;
			this.gridControl1.EmbeddedNavigator.Buttons.PrevPage.Visible = false;
			this.gridControl1.EmbeddedNavigator.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.None;
			this.gridControl1.Location = new System.Drawing.Point(0, 66);
			this.gridControl1.MainView = this.cardView1;
			this.gridControl1.Name = "gridControl1";
			this.gridControl1.Size = new System.Drawing.Size(304, 254);
			this.gridControl1.TabIndex = 0;
			this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.cardView1});
			// 
			// cardView1
			// 
			this.cardView1.CardCaptionFormat = "Правило";
			this.cardView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
			this.gcTrendLine,
			this.gcCrossType,
			this.gcCommand,
			this.gcStop});
			this.cardView1.FocusedCardTopFieldIndex = 0;
			this.cardView1.GridControl = this.gridControl1;
			this.cardView1.Name = "cardView1";
			this.cardView1.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
			this.cardView1.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
			this.cardView1.OptionsBehavior.AutoHorzWidth = true;
			this.cardView1.OptionsView.ShowCardExpandButton = false;
			this.cardView1.OptionsView.ShowQuickCustomizeButton = false;
			this.cardView1.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
			this.cardView1.CustomCardCaptionImage += new DevExpress.XtraGrid.Views.Card.CardCaptionImageEventHandler(this.cardView1_CustomCardCaptionImage);
			this.cardView1.CustomDrawCardCaption += new DevExpress.XtraGrid.Views.Card.CardCaptionCustomDrawEventHandler(this.cardView1_CustomDrawCardCaption);
			this.cardView1.CustomDrawCardField += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.cardView1_CustomDrawCardField);
			this.cardView1.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.cardView1_ShowingEditor);
			this.cardView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cardView1_MouseDown);
			// 
			// gcTrendLine
			// 
			this.gcTrendLine.Caption = "Линия";
			this.gcTrendLine.FieldName = "Line";
			this.gcTrendLine.Name = "gcTrendLine";
			this.gcTrendLine.OptionsColumn.AllowEdit = false;
			this.gcTrendLine.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
			this.gcTrendLine.OptionsColumn.AllowMove = false;
			this.gcTrendLine.OptionsColumn.AllowShowHide = false;
			this.gcTrendLine.OptionsColumn.AllowSize = false;
			this.gcTrendLine.OptionsColumn.ReadOnly = true;
			this.gcTrendLine.OptionsColumn.ShowCaption = false;
			this.gcTrendLine.OptionsFilter.AllowAutoFilter = false;
			this.gcTrendLine.OptionsFilter.AllowFilter = false;
			this.gcTrendLine.Visible = true;
			this.gcTrendLine.VisibleIndex = 0;
			// 
			// gcCrossType
			// 
			this.gcCrossType.Caption = "Условие";
			this.gcCrossType.ColumnEdit = this.repositoryItemLookUpEdit1;
			this.gcCrossType.FieldName = "CrossType";
			this.gcCrossType.Name = "gcCrossType";
			this.gcCrossType.Visible = true;
			this.gcCrossType.VisibleIndex = 1;
			// 
			// gcCommand
			// 
			this.gcCommand.Caption = "Действие";
			this.gcCommand.ColumnEdit = this.repositoryItemLookUpEdit3;
			this.gcCommand.FieldName = "Action";
			this.gcCommand.Name = "gcCommand";
			this.gcCommand.Visible = true;
			this.gcCommand.VisibleIndex = 2;
			// 
			// gcStop
			// 
			this.gcStop.Caption = "Стоп к позиции";
			this.gcStop.ColumnEdit = this.repositoryItemButtonEdit1;
			this.gcStop.FieldName = "StopCommand";
			this.gcStop.Name = "gcStop";
			this.gcStop.Visible = true;
			this.gcStop.VisibleIndex = 3;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.label1);
			this.panel3.Controls.Add(this.rbClose);
			this.panel3.Controls.Add(this.rbInside);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(304, 50);
			this.panel3.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(5, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(201, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "1. Задайте, когда проверять условия";
			// 
			// rbClose
			// 
			this.rbClose.AutoSize = true;
			this.rbClose.Location = new System.Drawing.Point(30, 23);
			this.rbClose.Name = "rbClose";
			this.rbClose.Size = new System.Drawing.Size(116, 17);
			this.rbClose.TabIndex = 1;
			this.rbClose.Text = "на закрытии бара";
			this.rbClose.UseVisualStyleBackColor = true;
			this.rbClose.CheckedChanged += new System.EventHandler(this.rbClose_CheckedChanged);
			// 
			// rbInside
			// 
			this.rbInside.AutoSize = true;
			this.rbInside.Location = new System.Drawing.Point(172, 23);
			this.rbInside.Name = "rbInside";
			this.rbInside.Size = new System.Drawing.Size(88, 17);
			this.rbInside.TabIndex = 1;
			this.rbInside.Text = "внутри бара";
			this.rbInside.UseVisualStyleBackColor = true;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.panelStopTypes);
			this.panel4.Controls.Add(this.label4);
			this.panel4.Controls.Add(this.label3);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(0, 370);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(304, 186);
			this.panel4.TabIndex = 4;
			// 
			// panelStopTypes
			// 
			this.panelStopTypes.Controls.Add(this.rbDoNotStop);
			this.panelStopTypes.Controls.Add(this.rbAfterOpenAndStop);
			this.panelStopTypes.Controls.Add(this.rbAfterOpen);
			this.panelStopTypes.Controls.Add(this.rbAfterClose);
			this.panelStopTypes.Location = new System.Drawing.Point(3, 21);
			this.panelStopTypes.Name = "panelStopTypes";
			this.panelStopTypes.Size = new System.Drawing.Size(299, 130);
			this.panelStopTypes.TabIndex = 5;
			// 
			// rbDoNotStop
			// 
			this.rbDoNotStop.AutoSize = true;
			this.rbDoNotStop.Location = new System.Drawing.Point(6, 75);
			this.rbDoNotStop.Name = "rbDoNotStop";
			this.rbDoNotStop.Size = new System.Drawing.Size(118, 17);
			this.rbDoNotStop.TabIndex = 0;
			this.rbDoNotStop.TabStop = true;
			this.rbDoNotStop.Text = "Не останавливать";
			this.rbDoNotStop.UseVisualStyleBackColor = true;
			// 
			// rbAfterOpenAndStop
			// 
			this.rbAfterOpenAndStop.AutoSize = true;
			this.rbAfterOpenAndStop.Location = new System.Drawing.Point(6, 52);
			this.rbAfterOpenAndStop.Name = "rbAfterOpenAndStop";
			this.rbAfterOpenAndStop.Size = new System.Drawing.Size(249, 17);
			this.rbAfterOpenAndStop.TabIndex = 0;
			this.rbAfterOpenAndStop.TabStop = true;
			this.rbAfterOpenAndStop.Text = "После открытия позиции и установки стопа";
			this.rbAfterOpenAndStop.UseVisualStyleBackColor = true;
			// 
			// rbAfterOpen
			// 
			this.rbAfterOpen.AutoSize = true;
			this.rbAfterOpen.Location = new System.Drawing.Point(6, 29);
			this.rbAfterOpen.Name = "rbAfterOpen";
			this.rbAfterOpen.Size = new System.Drawing.Size(152, 17);
			this.rbAfterOpen.TabIndex = 0;
			this.rbAfterOpen.TabStop = true;
			this.rbAfterOpen.Text = "После открытия позиции";
			this.rbAfterOpen.UseVisualStyleBackColor = true;
			// 
			// rbAfterClose
			// 
			this.rbAfterClose.AutoSize = true;
			this.rbAfterClose.Location = new System.Drawing.Point(6, 6);
			this.rbAfterClose.Name = "rbAfterClose";
			this.rbAfterClose.Size = new System.Drawing.Size(151, 17);
			this.rbAfterClose.TabIndex = 0;
			this.rbAfterClose.TabStop = true;
			this.rbAfterClose.Text = "После закрытия позиции";
			this.rbAfterClose.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(5, 154);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(292, 38);
			this.label4.TabIndex = 4;
			this.label4.Text = "4. Создайте робота и запустите его в \"Диспетчере роботов\" или отредактируйте код";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(4, 5);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(202, 13);
			this.label3.TabIndex = 3;
			this.label3.Text = "3. Выберите, когда остановить робот";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.dropDownButtonCreate);
			this.panel2.Controls.Add(this.sbOpenEditor);
			this.panel2.Controls.Add(this.sbCancel);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 556);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(304, 31);
			this.panel2.TabIndex = 1;
			// 
			// dropDownButtonCreate
			// 
			this.dropDownButtonCreate.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Hide;
			this.dropDownButtonCreate.Location = new System.Drawing.Point(115, 4);
			this.dropDownButtonCreate.Name = "dropDownButtonCreate";
			this.dropDownButtonCreate.Size = new System.Drawing.Size(105, 23);
			this.dropDownButtonCreate.TabIndex = 2;
			this.dropDownButtonCreate.Text = "Создать робот";
			this.dropDownButtonCreate.Click += new System.EventHandler(this.dropDownButtonCreate_Click);
			// 
			// sbOpenEditor
			// 
			this.sbOpenEditor.Location = new System.Drawing.Point(2, 4);
			this.sbOpenEditor.Name = "sbOpenEditor";
			this.sbOpenEditor.Size = new System.Drawing.Size(112, 23);
			this.sbOpenEditor.TabIndex = 1;
			this.sbOpenEditor.Text = "Открыть редактор";
			this.sbOpenEditor.Click += new System.EventHandler(this.sbOpenEditor_Click);
			// 
			// sbCancel
			// 
			this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.sbCancel.Location = new System.Drawing.Point(221, 4);
			this.sbCancel.Name = "sbCancel";
			this.sbCancel.Size = new System.Drawing.Size(80, 23);
			this.sbCancel.TabIndex = 0;
			this.sbCancel.Text = "Отмена";
			this.sbCancel.Click += new System.EventHandler(this.sbCancel_Click);
			// 
			// popupMenuCreate
			// 
			this.popupMenuCreate.Manager = this.barManager1;
			this.popupMenuCreate.Name = "popupMenuCreate";
			// 
			// barManager1
			// 
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.Form = this;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.barButtonItemCreate});
			this.barManager1.MaxItemId = 1;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Size = new System.Drawing.Size(1022, 0);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 587);
			this.barDockControlBottom.Size = new System.Drawing.Size(1022, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 587);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(1022, 0);
			this.barDockControlRight.Size = new System.Drawing.Size(0, 587);
			// 
			// barButtonItemCreate
			// 
			this.barButtonItemCreate.Caption = "barButtonItemCreate";
			this.barButtonItemCreate.Id = 0;
			this.barButtonItemCreate.Name = "barButtonItemCreate";
			// 
			// CreateTrendRobot
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.sbCancel;
			this.ClientSize = new System.Drawing.Size(1022, 587);
			this.Controls.Add(this.pictureEdit1);
			this.Controls.Add(this.panelRight);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateTrendRobot";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Мастер создания робота по линиям";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CreateTrendRobot_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEdit3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
			this.panelRight.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeListLookUpEditLines.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cardView1)).EndInit();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.panelStopTypes.ResumeLayout(false);
			this.panelStopTypes.PerformLayout();
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.popupMenuCreate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private DevExpress.XtraEditors.PictureEdit pictureEdit1;
		private System.Windows.Forms.Panel panelRight;
		private DevExpress.XtraGrid.GridControl gridControl1;
		private DevExpress.XtraGrid.Views.Card.CardView cardView1;
		private DevExpress.XtraGrid.Columns.GridColumn gcCrossType;
		private DevExpress.XtraGrid.Columns.GridColumn gcTrendLine;
		private DevExpress.XtraGrid.Columns.GridColumn gcCommand;
		private DevExpress.XtraGrid.Columns.GridColumn gcStop;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private DevExpress.XtraEditors.SimpleButton sbCancel;
		private System.Windows.Forms.RadioButton rbClose;
		private System.Windows.Forms.RadioButton rbInside;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel4;
		private DevExpress.XtraEditors.TreeListLookUpEdit treeListLookUpEditLines;
		private DevExpress.XtraTreeList.TreeList treeList1;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
		private DevExpress.XtraEditors.SimpleButton sbOpenEditor;
		private DevExpress.XtraEditors.DropDownButton dropDownButtonCreate;
		private DevExpress.XtraBars.PopupMenu popupMenuCreate;
		private DevExpress.XtraBars.BarButtonItem barButtonItemCreate;
		private DevExpress.XtraBars.BarManager barManager1;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit1;
		private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit3;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panelStopTypes;
		private System.Windows.Forms.RadioButton rbDoNotStop;
		private System.Windows.Forms.RadioButton rbAfterOpenAndStop;
		private System.Windows.Forms.RadioButton rbAfterOpen;
		private System.Windows.Forms.RadioButton rbAfterClose;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
	}
}
