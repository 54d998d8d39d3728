#region

using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ADForm = GUI.ADForm;
using GUI.Controls;

#endregion

namespace GUI
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Panel control1.
        /// </summary>
        PanelControl panelControl1;

        /// <summary>
        /// Logo: Button start.
        /// </summary>
        ButtonPicture StartButton;

        /// <summary>
        /// Label of Time.
        /// </summary>
        internal Label labelTime;

        /// <summary>
        /// Picture of Bell.
        /// </summary>
        PictureBox pictureBoxBell;

        /// <summary>
        /// Picture of Chat.
        /// </summary>
        PictureBox pictureBoxChat;

        /// <summary>
        /// Label of Login.
        /// </summary>
        internal Label labelLogin;

        /// <summary>
        /// PictureBoxFE1.
        /// </summary>
        PictureBox pictureBoxFE1;

        /// <summary>
        /// PictureBoxFE2.
        /// </summary>
        PictureBox pictureBoxFE2;

        /// <summary>
        /// Label of Version.
        /// </summary>
        internal Label labelVersion;

        /// <summary>
        /// PictureBoxFE3.
        /// </summary>
        PictureBox pictureBoxFE3;

        /// <summary>
        /// PictureBoxFE4.
        /// </summary>
        PictureBox pictureBoxFE4;

        /// <summary>
        /// Button of Anchor.
        /// </summary>
        GUI.Controls.ImageButton anchorButton;

        /// <summary>
        /// Button of Close.
        /// </summary>
        ButtonPicture ButtonClose;

        /// <summary>
        /// ButtonKey.
        /// </summary>
        ButtonPicture ButtonKey;

        /// <summary>
        /// Button of Minimize.
        /// </summary>
        ButtonPicture ButtonMinimize;

        System.Windows.Forms.ToolTip toolTip;

        NotifyIcon trayIcon;
        ADPopupControlContainer newsPopupControl;
        BarManager barManager1;
        BarDockControl barDockControlTop;
        BarDockControl barDockControlBottom;
        BarDockControl barDockControlLeft;
        BarDockControl barDockControlRight;
        BarButtonItem barButtonItemFinInfo;
        BarButtonItem barButtonItemFinInfoEx;
        BarSubItem barSubItem1;
        BarButtonItem barButtonItemChart;
        BarButtonItem barButtonItemAllTrades;
        BarButtonItem barButtonItemNews;
        BarButtonItem barButtonItemOptionDesk;
        BarButtonItem bbiQueue;
        BarButtonItem barButtonItemIndexEx;
        BarSubItem barSubItem2;
        BarButtonItem barButtonItemOperations;
        BarButtonItem barButtonItemPositions;
        BarButtonItem barButtonItemOrders;
        BarButtonItem bbiNewConfig;
        BarButtonItem bbiOpenConfig;
        BarButtonItem bbiSaveConfig;
        BarButtonItem bbiSaveConfigAs;
        BarSubItem barSubItem3;
        BarButtonItem bbiStatistic;
        BarButtonItem bbiHome;
        BarButtonItem bbiTransfer;
        BarButtonItem bbiDividendCalendar;
        BarSubItem barSubItemLimitService;
        BarButtonItem barButtonItemLimitService2;
        BarButtonItem barButtonItemLimitService3;
        BarButtonItem barButtonItemLimitService4;
        BarButtonItem barButtonItemLimitService5;
        BarButtonItem barButtonItemLimitService6;
        BarButtonItem barButtonItemLimitService7;
        BarButtonItem barButtonItemLimitService8;
        BarButtonItem barButtonItemLimitService9;
        BarButtonItem barButtonItemLimitService10;
        BarButtonItem barButtonItemLimitService11;
        BarButtonItem bbiConnect;
        BarButtonItem bbiDisconnect;
        BarSubItem barSubItem4;
        BarButtonItem bbiDetailedQuote;
        BarButtonItem bbiTimeAndSales;
        BarButtonItem bbiBalances;
        BarButtonItem bbiInvestIdeaList;
        BarButtonItem barButtonItemChat;
        BarButtonItem barButtonItemMessages;
        BarButtonItem bbiSymbolList;
        BarButtonItem barButtonItemPhoneSession;
        BarSubItem barSubItem5;
        BarButtonItem bbiPreferences;
        BarButtonItem bbiNewOrder;
        BarButtonItem barButtonItem2;
        BarSubItem barSubItem6;
        BarButtonItem bbiReadyRobotsLibrary;
        BarButtonItem bbiStrategiesLibrary;
        BarButtonItem bbiStrategies;
        BarButtonItem bbiScriptEditor;
        BarSubItem barSubItem8;
        BarButtonItem barButtonItem5;
        BarButtonItem barButtonItem6;
        BarButtonItem bbiMtsManager;
        BarButtonItem bbiCertificates;
        BarButtonItem bbiNewOrderControl;
        BarButtonItem barButtonItem1;
        BarButtonItem bbiStrategiesNew;
        BarButtonItem barButtonItem3;
        BarButtonItem bbiAbout;
        BarButtonItem bbi_anotherInstruments;
        BarSubItem openWindowsMenu;
        BarSubItem dummyItem;
        BarSubItem barSubItem7;
        BarButtonItem barButtonItem4;
        BarSubItem barSubItemAdmin;
        BarButtonItem bbiPhoneSession;
        BarButtonItem bbiMarginCall;
        BarButtonItem bbiOneAccount;
        BarButtonItem barButtonItem7;
        BarButtonItem barButtonItem8;
        BarSubItem barSubItem9;
        BarButtonItem barButtonItem9;
        BarButtonItem barButtonItem10;
        BarButtonItem barButtonItem11;
        BarSubItem barSubItem10;
        BarSubItem barSubItem11;
        BarButtonItem barButtonItem13;
        BarButtonItem barButtonItem12;
        BarButtonItem barButtonItemChatSupport;
        BarButtonItem bbiQueueControlSimple;

        PopupMenu popupMenu1;
        ADPopupControlContainer popupControl;

        PopupMenu popupMenuBase;

        ButtonPicture InvestIdeasNotificationButton;

        #region Component Designer generated code
        private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.pictureBoxFE2 = new System.Windows.Forms.PictureBox();
			this.pictureBoxFE3 = new System.Windows.Forms.PictureBox();
			this.pictureBoxFE4 = new System.Windows.Forms.PictureBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.ButtonKey = new GUI.ButtonPicture();
			this.ButtonClose = new GUI.ButtonPicture();
			this.ButtonMinimize = new GUI.ButtonPicture();
			this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.newsPopupControl = new ADPopupControlContainer(this.components);
			this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.barButtonItemFinInfo = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemFinInfoEx = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
			this.bbiQueueControlSimple = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemChart = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemAllTrades = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemNews = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemOptionDesk = new DevExpress.XtraBars.BarButtonItem();
			this.bbiQueue = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemIndexEx = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem2 = new DevExpress.XtraBars.BarSubItem();
			this.barButtonItemOperations = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemPositions = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemOrders = new DevExpress.XtraBars.BarButtonItem();
			this.bbiNewConfig = new DevExpress.XtraBars.BarButtonItem();
			this.bbiOpenConfig = new DevExpress.XtraBars.BarButtonItem();
			this.bbiSaveConfig = new DevExpress.XtraBars.BarButtonItem();
			this.bbiSaveConfigAs = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem3 = new DevExpress.XtraBars.BarSubItem();
			this.bbiStatistic = new DevExpress.XtraBars.BarButtonItem();
			this.bbiHome = new DevExpress.XtraBars.BarButtonItem();
			this.bbiTransfer = new DevExpress.XtraBars.BarButtonItem();
			this.bbiDividendCalendar = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItemLimitService = new DevExpress.XtraBars.BarSubItem();
			this.barButtonItemLimitService2 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService3 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService4 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService5 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService6 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService7 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService8 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService9 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService10 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemLimitService11 = new DevExpress.XtraBars.BarButtonItem();
			this.bbiConnect = new DevExpress.XtraBars.BarButtonItem();
			this.bbiDisconnect = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem4 = new DevExpress.XtraBars.BarSubItem();
			this.bbiDetailedQuote = new DevExpress.XtraBars.BarButtonItem();
			this.bbiTimeAndSales = new DevExpress.XtraBars.BarButtonItem();
			this.bbiBalances = new DevExpress.XtraBars.BarButtonItem();
			this.bbiInvestIdeaList = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemChat = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemMessages = new DevExpress.XtraBars.BarButtonItem();
			this.bbiSymbolList = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem5 = new DevExpress.XtraBars.BarSubItem();
			this.bbiPreferences = new DevExpress.XtraBars.BarButtonItem();
			this.bbiNewOrder = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem6 = new DevExpress.XtraBars.BarSubItem();
			this.bbiReadyRobotsLibrary = new DevExpress.XtraBars.BarButtonItem();
			this.bbiStrategiesLibrary = new DevExpress.XtraBars.BarButtonItem();
			this.bbiStrategies = new DevExpress.XtraBars.BarButtonItem();
			this.bbiScriptEditor = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem8 = new DevExpress.XtraBars.BarSubItem();
			this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
			this.bbiMtsManager = new DevExpress.XtraBars.BarButtonItem();
			this.bbiCertificates = new DevExpress.XtraBars.BarButtonItem();
			this.bbiNewOrderControl = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
			this.bbiStrategiesNew = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
			this.bbiAbout = new DevExpress.XtraBars.BarButtonItem();
			this.bbi_anotherInstruments = new DevExpress.XtraBars.BarButtonItem();
			this.openWindowsMenu = new DevExpress.XtraBars.BarSubItem();
			this.dummyItem = new DevExpress.XtraBars.BarSubItem();
			this.barSubItem7 = new DevExpress.XtraBars.BarSubItem();
			this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemPhoneSession = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItemAdmin = new DevExpress.XtraBars.BarSubItem();
			this.bbiPhoneSession = new DevExpress.XtraBars.BarButtonItem();
			this.bbiMarginCall = new DevExpress.XtraBars.BarButtonItem();
			this.bbiOneAccount = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem7 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem8 = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem9 = new DevExpress.XtraBars.BarSubItem();
			this.barButtonItem9 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem11 = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem10 = new DevExpress.XtraBars.BarSubItem();
			this.barSubItem11 = new DevExpress.XtraBars.BarSubItem();
			this.barButtonItem13 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem12 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemChatSupport = new DevExpress.XtraBars.BarButtonItem();
			this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
			this.popupControl = new ADPopupControlContainer(this.components);
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.labelTime = new System.Windows.Forms.Label();
			this.labelLogin = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.StartButton = new GUI.ButtonPicture();
			this.pictureBoxBell = new System.Windows.Forms.PictureBox();
			this.anchorButton = new GUI.Controls.ImageButton();
			this.pictureBoxChat = new System.Windows.Forms.PictureBox();
			this.pictureBoxFE1 = new System.Windows.Forms.PictureBox();
			this.InvestIdeasNotificationButton = new ButtonPicture();
			this.popupMenuBase = new DevExpress.XtraBars.PopupMenu(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFE2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFE3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFE4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.newsPopupControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxBell)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxChat)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFE1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenuBase)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxFE2
			// 
			this.pictureBoxFE2.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxFE2.BackgroundImage = global::GUI.ProjectResources.RedButton;
			this.pictureBoxFE2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pictureBoxFE2.Location = new System.Drawing.Point(411, 21);
			this.pictureBoxFE2.Name = "pictureBoxFE2";
			this.pictureBoxFE2.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxFE2.TabIndex = 3;
			this.pictureBoxFE2.TabStop = false;
			this.pictureBoxFE2.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxFE2_MouseDoubleClick);
			// 
			// pictureBoxFE3
			// 
			this.pictureBoxFE3.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxFE3.BackgroundImage = global::GUI.ProjectResources.RedButton;
			this.pictureBoxFE3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pictureBoxFE3.Location = new System.Drawing.Point(430, 21);
			this.pictureBoxFE3.Name = "pictureBoxFE3";
			this.pictureBoxFE3.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxFE3.TabIndex = 5;
			this.pictureBoxFE3.TabStop = false;
			this.pictureBoxFE3.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxFE3_MouseDoubleClick);
			// 
			// pictureBoxFE4
			// 
			this.pictureBoxFE4.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxFE4.BackgroundImage = global::GUI.ProjectResources.RedButton;
			this.pictureBoxFE4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pictureBoxFE4.Location = new System.Drawing.Point(449, 21);
			this.pictureBoxFE4.Name = "pictureBoxFE4";
			this.pictureBoxFE4.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxFE4.TabIndex = 7;
			this.pictureBoxFE4.TabStop = false;
			this.pictureBoxFE4.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxFE4_MouseDoubleClick);
			// 
			// toolTip
			// 
			this.toolTip.ToolTipTitle = "Выбрана нелатинская раскладка";
			// 
			// ButtonKey
			// 
			this.ButtonKey.BackColor = System.Drawing.Color.Transparent;
			this.ButtonKey.BackgroundImage = global::GUI.ProjectResources.KeyRedNew;
			this.ButtonKey.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ButtonKey.FlatAppearance.BorderSize = 0;
			this.ButtonKey.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.ButtonKey.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.ButtonKey.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ButtonKey.ForeColor = System.Drawing.Color.LightGray;
			this.ButtonKey.Location = new System.Drawing.Point(469, 19);
			this.ButtonKey.Name = "ButtonKey";
			this.ButtonKey.Size = new System.Drawing.Size(30, 20);
			this.ButtonKey.TabIndex = 43;
			this.ButtonKey.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.ButtonKey.UseVisualStyleBackColor = false;
			this.ButtonKey.Click += new System.EventHandler(this.ButtonKey_Click);
			// 
			// ButtonClose
			// 
			this.ButtonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ButtonClose.BackColor = System.Drawing.Color.Transparent;
			this.ButtonClose.BackgroundImage = global::GUI.ProjectResources.ButtonClose;
			this.ButtonClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ButtonClose.FlatAppearance.BorderSize = 0;
			this.ButtonClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.ButtonClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.ButtonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ButtonClose.ForeColor = System.Drawing.Color.LightGray;
			this.ButtonClose.Location = new System.Drawing.Point(2338, 44);
			this.ButtonClose.Name = "ButtonClose";
			this.ButtonClose.Size = new System.Drawing.Size(20, 20);
			this.ButtonClose.TabIndex = 35;
			this.ButtonClose.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.ButtonClose.UseVisualStyleBackColor = false;
			this.ButtonClose.Click += new System.EventHandler(this.ButtonClose_Click);
			// 
			// ButtonMinimize
			// 
			this.ButtonMinimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ButtonMinimize.BackColor = System.Drawing.Color.Transparent;
			this.ButtonMinimize.BackgroundImage = global::GUI.ProjectResources.ButtonMinimize;
			this.ButtonMinimize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ButtonMinimize.FlatAppearance.BorderSize = 0;
			this.ButtonMinimize.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.ButtonMinimize.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.ButtonMinimize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ButtonMinimize.ForeColor = System.Drawing.Color.LightGray;
			this.ButtonMinimize.Location = new System.Drawing.Point(2318, 44);
			this.ButtonMinimize.Name = "ButtonMinimize";
			this.ButtonMinimize.Size = new System.Drawing.Size(20, 20);
			this.ButtonMinimize.TabIndex = 25;
			this.ButtonMinimize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.ButtonMinimize.UseVisualStyleBackColor = false;
			this.ButtonMinimize.Click += new System.EventHandler(this.ButtonMinimize_Click);
			// 
			// trayIcon
			// 
			this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
			this.trayIcon.Text = "Зентра Трейд™";
			this.trayIcon.Visible = true;
			// 
			// newsPopupControl
			// 
			this.newsPopupControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.newsPopupControl.Location = new System.Drawing.Point(565, 71);
			this.newsPopupControl.Manager = this.barManager1;
			this.newsPopupControl.Name = "newsPopupControl";
			this.newsPopupControl.Size = new System.Drawing.Size(30, 24);
			this.newsPopupControl.TabIndex = 46;
			this.newsPopupControl.Visible = false;
			// 
			// barManager1
			// 
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.Form = this;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemFinInfo,
            this.barButtonItemFinInfoEx,
            this.barSubItem1,
            this.barButtonItemChart,
            this.barButtonItemAllTrades,
            this.barButtonItemOptionDesk,
            this.barButtonItemNews,
            this.barSubItem2,
            this.barButtonItemOperations,
            this.barButtonItemPositions,
            this.barButtonItemOrders,
            this.barButtonItemIndexEx,
            this.bbiNewConfig,
            this.bbiOpenConfig,
            this.bbiSaveConfig,
            this.bbiSaveConfigAs,
            this.bbiQueue,
            this.barSubItem3,
            this.bbiStatistic,
            this.bbiHome,
            this.bbiTransfer,
            this.barSubItemLimitService,
            this.bbiQueueControlSimple,
            this.bbiConnect,
            this.bbiDisconnect,
            this.barSubItem4,
            this.barSubItem5,
            this.bbiPreferences,
            this.bbiNewOrder,
            this.barButtonItem2,
            this.barSubItem6,
            this.bbiScriptEditor,
            this.bbiMtsManager,
            this.bbiCertificates,
            this.bbiNewOrderControl,
            this.barButtonItem1,
            this.bbiStrategiesNew,
            this.bbiStrategies,
            this.barButtonItem3,
            this.bbiStrategiesLibrary,
            this.bbiSymbolList,
            this.bbiDetailedQuote,
            this.bbiTimeAndSales,
            this.bbiAbout,
            this.bbi_anotherInstruments,
            this.bbiBalances,
            this.openWindowsMenu,
            this.barSubItem7,
            this.dummyItem,
            this.barButtonItemChat,
            this.barButtonItemMessages,
            this.barButtonItem4,
            this.barSubItem8,
            this.barButtonItem5,
            this.barButtonItem6,
            this.barButtonItemPhoneSession,
            this.barSubItemAdmin,
            this.barButtonItem7,
            this.barButtonItem8,
            this.bbiPhoneSession,
            this.bbiMarginCall,
            this.bbiOneAccount,
            this.barSubItem9,
            this.bbiReadyRobotsLibrary,
            this.barButtonItem9,
            this.barButtonItem10,
            this.bbiInvestIdeaList,
            this.barButtonItem11,
            this.barSubItem10,
            this.barSubItem11,
            this.barButtonItem12,
            this.barButtonItem13,
            this.barButtonItemChatSupport});
			this.barManager1.MaxItemId = 84;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Size = new System.Drawing.Size(1280, 0);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 273);
			this.barDockControlBottom.Size = new System.Drawing.Size(1280, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 273);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(1280, 0);
			this.barDockControlRight.Size = new System.Drawing.Size(0, 273);
			// 
			// barButtonItemFinInfo
			// 
			this.barButtonItemFinInfo.Caption = "Однострочные котировки";
			this.barButtonItemFinInfo.Id = 0;
			this.barButtonItemFinInfo.Name = "barButtonItemFinInfo";
			this.barButtonItemFinInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiFinInfo_ItemClick);
			// 
			// barButtonItemFinInfoEx
			// 
			this.barButtonItemFinInfoEx.Caption = "Двухстрочные котировки";
			this.barButtonItemFinInfoEx.Id = 1;
			this.barButtonItemFinInfoEx.Name = "barButtonItemFinInfoEx";
			this.barButtonItemFinInfoEx.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiFinInfoEx_ItemClick);
			// 
			// barSubItem1
			// 
			this.barSubItem1.Caption = "Информация";
			this.barSubItem1.Id = 5;
			this.barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiQueueControlSimple),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemFinInfoEx),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemChart),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAllTrades),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemNews, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOptionDesk),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiQueue),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemFinInfo),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemIndexEx)});
			this.barSubItem1.Name = "barSubItem1";
			// 
			// bbiQueueControlSimple
			// 
			this.bbiQueueControlSimple.Caption = "Торговый стакан (DOM)";
			this.bbiQueueControlSimple.Id = 24;
			this.bbiQueueControlSimple.Name = "bbiQueueControlSimple";
			this.bbiQueueControlSimple.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiQueueControlSimple_ItemClick);
			// 
			// barButtonItemChart
			// 
			this.barButtonItemChart.Caption = "График";
			this.barButtonItemChart.Id = 6;
			this.barButtonItemChart.Name = "barButtonItemChart";
			this.barButtonItemChart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiChart_ItemClick);
			// 
			// barButtonItemAllTrades
			// 
			this.barButtonItemAllTrades.Caption = "Операции";
			this.barButtonItemAllTrades.Id = 7;
			this.barButtonItemAllTrades.Name = "barButtonItemAllTrades";
			this.barButtonItemAllTrades.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAllTrades_ItemClick);
			// 
			// barButtonItemNews
			// 
			this.barButtonItemNews.Caption = "Новости";
			this.barButtonItemNews.Id = 9;
			this.barButtonItemNews.Name = "barButtonItemNews";
			this.barButtonItemNews.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiNews_ItemClick);
			// 
			// barButtonItemOptionDesk
			// 
			this.barButtonItemOptionDesk.Caption = "Доска опционов";
			this.barButtonItemOptionDesk.Id = 8;
			this.barButtonItemOptionDesk.Name = "barButtonItemOptionDesk";
			this.barButtonItemOptionDesk.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiOptionDesk_ItemClick);
			// 
			// bbiQueue
			// 
			this.bbiQueue.Caption = "Скальперский стакан";
			this.bbiQueue.Id = 20;
			this.bbiQueue.Name = "bbiQueue";
			this.bbiQueue.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiQueue_ItemClick_1);
			// 
			// barButtonItemIndexEx
			// 
			this.barButtonItemIndexEx.Caption = "Индексы";
			this.barButtonItemIndexEx.Id = 15;
			this.barButtonItemIndexEx.Name = "barButtonItemIndexEx";
			this.barButtonItemIndexEx.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemIndexEx_ItemClick);
			// 
			// barSubItem2
			// 
			this.barSubItem2.Caption = "Субсчёт";
			this.barSubItem2.Id = 10;
			this.barSubItem2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOperations),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPositions),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOrders)});
			this.barSubItem2.Name = "barSubItem2";
			// 
			// barButtonItemOperations
			// 
			this.barButtonItemOperations.Caption = "Операции";
			this.barButtonItemOperations.Id = 11;
			this.barButtonItemOperations.Name = "barButtonItemOperations";
			this.barButtonItemOperations.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiOperations_ItemClick);
			// 
			// barButtonItemPositions
			// 
			this.barButtonItemPositions.Caption = "Позиции";
			this.barButtonItemPositions.Id = 12;
			this.barButtonItemPositions.Name = "barButtonItemPositions";
			this.barButtonItemPositions.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPositions_ItemClick);
			// 
			// barButtonItemOrders
			// 
			this.barButtonItemOrders.Caption = "Заявки";
			this.barButtonItemOrders.Id = 13;
			this.barButtonItemOrders.Name = "barButtonItemOrders";
			this.barButtonItemOrders.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiOrders_ItemClick);
			// 
			// bbiNewConfig
			// 
			this.bbiNewConfig.Caption = "Новая";
			this.bbiNewConfig.Id = 16;
			this.bbiNewConfig.Name = "bbiNewConfig";
			this.bbiNewConfig.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.bbiNewConfig.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiNewConfig_ItemClick);
			// 
			// bbiOpenConfig
			// 
			this.bbiOpenConfig.Caption = "Загрузить...";
			this.bbiOpenConfig.Id = 17;
			this.bbiOpenConfig.Name = "bbiOpenConfig";
			this.bbiOpenConfig.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiOpenConfig_ItemClick);
			// 
			// bbiSaveConfig
			// 
			this.bbiSaveConfig.Caption = "Сохранить";
			this.bbiSaveConfig.Id = 18;
			this.bbiSaveConfig.Name = "bbiSaveConfig";
			this.bbiSaveConfig.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSaveConfig_ItemClick);
			// 
			// bbiSaveConfigAs
			// 
			this.bbiSaveConfigAs.Caption = "Сохранить как...";
			this.bbiSaveConfigAs.Id = 19;
			this.bbiSaveConfigAs.Name = "bbiSaveConfigAs";
			this.bbiSaveConfigAs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSaveConfigAs_ItemClick);
			// 
			// barSubItem3
			// 
			this.barSubItem3.Caption = "Конфигурация";
			this.barSubItem3.Glyph = global::GUI.ProjectResources.Configuration;
			this.barSubItem3.Id = 21;
			this.barSubItem3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiNewConfig),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiOpenConfig),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSaveConfig),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSaveConfigAs)});
			this.barSubItem3.Name = "barSubItem3";
			// 
			// bbiStatistic
			// 
			this.bbiStatistic.Caption = "Статистика";
			this.bbiStatistic.Glyph = global::GUI.ProjectResources.OpenStatistics;
			this.bbiStatistic.Id = 22;
			this.bbiStatistic.Name = "bbiStatistic";
			this.bbiStatistic.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiStatistic_ItemClick);
			// 
			// bbiHome
			// 
			this.bbiHome.Caption = "Переход на сайт";
			this.bbiHome.Id = 23;
			this.bbiHome.Name = "bbiHome";
			this.bbiHome.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemHomeItemClick);
			// 
			// bbiTransfer
			// 
			this.bbiTransfer.Caption = "Перевод денежных средств";
			this.bbiTransfer.Id = 77;
			this.bbiTransfer.Name = "bbiTransfer";
			this.bbiTransfer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiTransfer_ItemClick);
			// 
			// bbiDividendCalendar
			// 
			this.bbiDividendCalendar.Caption = "Дивидендный календарь";
			this.bbiDividendCalendar.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDividendCalendar_ItemClick);
			// 
			// barSubItemLimitService
			// 
			this.barSubItemLimitService.Caption = "Тестирование";
			this.barSubItemLimitService.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarSubItemLimitServiceItemClick);
			this.barSubItemLimitService.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService2),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService3),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService11),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService5),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService8),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService7),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService9),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService4),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService6),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLimitService10)});
			// 
			// barButtonItemLimitService2
			// 
			this.barButtonItemLimitService2.Caption = "Необеспеченные (маржинальные) сделки";
			this.barButtonItemLimitService2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService2.Tag = 40069;
			// 
			// barButtonItemLimitService3
			// 
			this.barButtonItemLimitService3.Caption = "Производные финансовые инструменты";
			this.barButtonItemLimitService3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService3.Tag = 40070;
			// 
			// barButtonItemLimitService4
			// 
			this.barButtonItemLimitService4.Caption = "Акции, не включенные в котировальные списки";
			this.barButtonItemLimitService4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService4.Tag = 40074;
			// 
			// barButtonItemLimitService5
			// 
			this.barButtonItemLimitService5.Caption = "Паи закрытых паевых инвестиционных фондов";
			this.barButtonItemLimitService5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService5.Tag = 40081;
			// 
			// barButtonItemLimitService6
			// 
			this.barButtonItemLimitService6.Caption = "Иностранные акции, требующие тестирования";
			this.barButtonItemLimitService6.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService6.Tag = 40072;
			// 
			// barButtonItemLimitService7
			// 
			this.barButtonItemLimitService7.Caption = "Иностранные облигации без необходимого рейтинга";
			this.barButtonItemLimitService7.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService7.Tag = 40077;
			// 
			// barButtonItemLimitService8
			// 
			this.barButtonItemLimitService8.Caption = "Российские облигации без необходимого рейтинга";
			this.barButtonItemLimitService8.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService8.Tag = 40076;
			// 
			// barButtonItemLimitService9
			// 
			this.barButtonItemLimitService9.Caption = "Облигации со структурным доходом";
			this.barButtonItemLimitService9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService9.Tag = 40079;
			// 
			// barButtonItemLimitService10
			// 
			this.barButtonItemLimitService10.Caption = "ETF, требующие тестирования";
			this.barButtonItemLimitService10.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService10.Tag = 40073;
			// 
			// barButtonItemLimitService11
			// 
			this.barButtonItemLimitService11.Caption = "Структурные облигации";
			this.barButtonItemLimitService11.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLimitServiceItemClick);
			this.barButtonItemLimitService11.Tag = 40078;
			// 
			// bbiConnect
			// 
			this.bbiConnect.Caption = "Подключиться";
			this.bbiConnect.Glyph = global::GUI.ProjectResources.ConnectApplication;
			this.bbiConnect.Id = 26;
			this.bbiConnect.Name = "bbiConnect";
			this.bbiConnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiConnect_ItemClick);
			// 
			// bbiDisconnect
			// 
			this.bbiDisconnect.Caption = "Отключиться";
			this.bbiDisconnect.Enabled = false;
			this.bbiDisconnect.Glyph = global::GUI.ProjectResources.DisconnectApplication;
			this.bbiDisconnect.Id = 27;
			this.bbiDisconnect.Name = "bbiDisconnect";
			this.bbiDisconnect.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.bbiDisconnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDisconnect_ItemClick);
			// 
			// barSubItem4
			// 
			this.barSubItem4.Caption = "Создать окно";
			this.barSubItem4.Glyph = global::GUI.ProjectResources.CreateNewWindow;
			this.barSubItem4.Id = 29;
			this.barSubItem4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemFinInfo, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemFinInfoEx),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDetailedQuote),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiQueueControlSimple),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiQueue),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTimeAndSales),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOptionDesk),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemChart, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiBalances, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOperations),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPositions),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOrders),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiInvestIdeaList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemNews, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemChat),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemMessages),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSymbolList, true)});
			this.barSubItem4.Name = "barSubItem4";
			// 
			// bbiDetailedQuote
			// 
			this.bbiDetailedQuote.Caption = "Детальная котировка";
			this.bbiDetailedQuote.Id = 50;
			this.bbiDetailedQuote.Name = "bbiDetailedQuote";
			this.bbiDetailedQuote.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDetailedQuote_ItemClick);
			// 
			// bbiTimeAndSales
			// 
			this.bbiTimeAndSales.Caption = "Лента сделок";
			this.bbiTimeAndSales.Id = 51;
			this.bbiTimeAndSales.Name = "bbiTimeAndSales";
			this.bbiTimeAndSales.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiTimeAndSales_ItemClick);
			// 
			// bbiBalances
			// 
			this.bbiBalances.Caption = "Балансы";
			this.bbiBalances.Id = 55;
			this.bbiBalances.Name = "bbiBalances";
			this.bbiBalances.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiBalances_ItemClick);
			// 
			// bbiInvestIdeaList
			// 
			this.bbiInvestIdeaList.Caption = "Идеи и аналитика";
            this.bbiInvestIdeaList.Glyph = ProjectResources.red_ellipse;
            this.bbiInvestIdeaList.Id = 77;
			this.bbiInvestIdeaList.Name = "bbiInvestIdeaList";
			this.bbiInvestIdeaList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiInvestIdeaList_ItemClick);
			// 
			// barButtonItemChat
			// 
			this.barButtonItemChat.Caption = "Чат";
			this.barButtonItemChat.Id = 61;
			this.barButtonItemChat.Name = "barButtonItemChat";
			this.barButtonItemChat.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemChat_ItemClick);
			// 
			// barButtonItemMessages
			// 
			this.barButtonItemMessages.Caption = "Сообщения";
			this.barButtonItemMessages.Id = 62;
			this.barButtonItemMessages.Name = "barButtonItemMessages";
			this.barButtonItemMessages.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemMessages_ItemClick);
			// 
			// bbiSymbolList
			// 
			this.bbiSymbolList.Caption = "Группы инструментов";
			this.bbiSymbolList.Id = 49;
			this.bbiSymbolList.Name = "bbiSymbolList";
			this.bbiSymbolList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSymbolList_ItemClick);
			// 
			// barSubItem5
			// 
			this.barSubItem5.Caption = "Новое";
			this.barSubItem5.Id = 30;
			this.barSubItem5.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAllTrades),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemIndexEx, true)});
			this.barSubItem5.Name = "barSubItem5";
			// 
			// bbiPreferences
			// 
			this.bbiPreferences.Caption = "Настройки Терминала";
			this.bbiPreferences.Glyph = global::GUI.ProjectResources.OpenApplicationSettings;
			this.bbiPreferences.Id = 31;
			this.bbiPreferences.Name = "bbiPreferences";
			this.bbiPreferences.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPreferences_ItemClick);
			// 
			// bbiNewOrder
			// 
			this.bbiNewOrder.Caption = "Торговый приказ";
			this.bbiNewOrder.Glyph = global::GUI.ProjectResources.CreateNewOrder;
			this.bbiNewOrder.Id = 32;
			this.bbiNewOrder.Name = "bbiNewOrder";
			this.bbiNewOrder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiNewOrder_ItemClick);
			// 
			// barButtonItem2
			// 
			this.barButtonItem2.Caption = "МТС";
			this.barButtonItem2.Id = 36;
			this.barButtonItem2.Name = "barButtonItem2";
			// 
			// barSubItem6
			// 
			this.barSubItem6.Caption = "Роботы";
			this.barSubItem6.Glyph = global::GUI.ProjectResources.MechanicTradingStrategies;
			this.barSubItem6.Id = 37;
			this.barSubItem6.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiReadyRobotsLibrary),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiStrategiesLibrary),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiStrategies),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiScriptEditor),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem8)});
			this.barSubItem6.Name = "barSubItem6";
			// 
			// bbiReadyRobotsLibrary
			// 
			this.bbiReadyRobotsLibrary.Caption = "Рейтинг роботов";
			this.bbiReadyRobotsLibrary.Id = 75;
			this.bbiReadyRobotsLibrary.Name = "bbiReadyRobotsLibrary";
			this.bbiReadyRobotsLibrary.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiReadyRobotsLibrary_ItemClick);
			// 
			// bbiStrategiesLibrary
			// 
			this.bbiStrategiesLibrary.Caption = "Библиотека стратегий";
			this.bbiStrategiesLibrary.Id = 48;
			this.bbiStrategiesLibrary.Name = "bbiStrategiesLibrary";
			this.bbiStrategiesLibrary.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiStrategiesLibrary_ItemClick);
			// 
			// bbiStrategies
			// 
			this.bbiStrategies.Caption = "Диспетчер роботов";
			this.bbiStrategies.Id = 46;
			this.bbiStrategies.Name = "bbiStrategies";
			this.bbiStrategies.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiStrategies_ItemClick);
			// 
			// bbiScriptEditor
			// 
			this.bbiScriptEditor.Caption = "Редактор скриптов";
			this.bbiScriptEditor.Id = 38;
			this.bbiScriptEditor.Name = "bbiScriptEditor";
			this.bbiScriptEditor.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.bbiScriptEditor.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiScriptEditor_ItemClick);
			// 
			// barSubItem8
			// 
			this.barSubItem8.Caption = "Импорт скриптов";
			this.barSubItem8.Id = 64;
			this.barSubItem8.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem5),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem6)});
			this.barSubItem8.Name = "barSubItem8";
			this.barSubItem8.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			// 
			// barButtonItem5
			// 
			this.barButtonItem5.Caption = "Индикаторы";
			this.barButtonItem5.Id = 65;
			this.barButtonItem5.Name = "barButtonItem5";
			// 
			// barButtonItem6
			// 
			this.barButtonItem6.Caption = "Стратегии";
			this.barButtonItem6.Id = 66;
			this.barButtonItem6.Name = "barButtonItem6";
			// 
			// bbiMtsManager
			// 
			this.bbiMtsManager.Caption = "МТС менеджер";
			this.bbiMtsManager.Id = 39;
			this.bbiMtsManager.Name = "bbiMtsManager";
			// 
			// bbiCertificates
			// 
			this.bbiCertificates.Caption = "Сертификаты";
			this.bbiCertificates.Glyph = global::GUI.ProjectResources.OpenCertificates;
			this.bbiCertificates.Id = 41;
			this.bbiCertificates.Name = "bbiCertificates";
			this.bbiCertificates.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiCertificates_ItemClick);
			// 
			// bbiNewOrderControl
			// 
			this.bbiNewOrderControl.Caption = "Торговое поручение";
			this.bbiNewOrderControl.Id = 43;
			this.bbiNewOrderControl.Name = "bbiNewOrderControl";
			this.bbiNewOrderControl.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiNewOrderControl_ItemClick);
			// 
			// barButtonItem1
			// 
			this.barButtonItem1.Caption = "barButtonItem1";
			this.barButtonItem1.Id = 44;
			this.barButtonItem1.Name = "barButtonItem1";
			// 
			// bbiStrategiesNew
			// 
			this.bbiStrategiesNew.Caption = "Создать МТС";
			this.bbiStrategiesNew.Id = 45;
			this.bbiStrategiesNew.Name = "bbiStrategiesNew";
			this.bbiStrategiesNew.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiStrategiesNew_ItemClick);
			// 
			// barButtonItem3
			// 
			this.barButtonItem3.Caption = "barButtonItem3";
			this.barButtonItem3.Id = 47;
			this.barButtonItem3.Name = "barButtonItem3";
			// 
			// bbiAbout
			// 
			this.bbiAbout.Caption = "О программе";
			this.bbiAbout.Glyph = global::GUI.ProjectResources.OpenInformation;
			this.bbiAbout.Id = 54;
			this.bbiAbout.Name = "bbiAbout";
			this.bbiAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAbout_ItemClick);
			// 
			// bbi_anotherInstruments
			// 
			this.bbi_anotherInstruments.Caption = "Еще инструменты";
			this.bbi_anotherInstruments.Id = 55;
			this.bbi_anotherInstruments.Name = "bbi_anotherInstruments";
			this.bbi_anotherInstruments.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_anotherInstruments_ItemClick);
			// 
			// openWindowsMenu
			// 
			this.openWindowsMenu.Caption = "Открытые окна";
			this.openWindowsMenu.Glyph = global::GUI.ProjectResources.OpenedWindows;
			this.openWindowsMenu.Id = 58;
			this.openWindowsMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.dummyItem)});
			this.openWindowsMenu.Name = "openWindowsMenu";
			this.openWindowsMenu.Popup += new System.EventHandler(this.openWindowsMenu_Popup);
			// 
			// dummyItem
			// 
			this.dummyItem.Caption = "dummyItem";
			this.dummyItem.Id = 60;
			this.dummyItem.Name = "dummyItem";
			// 
			// barSubItem7
			// 
			this.barSubItem7.Caption = "barSubItem7";
			this.barSubItem7.Id = 59;
			this.barSubItem7.Name = "barSubItem7";
			this.barSubItem7.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			// 
			// barButtonItem4
			// 
			this.barButtonItem4.Caption = "Импорт скриптов";
			this.barButtonItem4.Id = 63;
			this.barButtonItem4.Name = "barButtonItem4";
			// 
			// barButtonItemPhoneSession
			// 
			this.barButtonItemPhoneSession.Caption = "Телефонная Сессия";
			this.barButtonItemPhoneSession.Id = 67;
			this.barButtonItemPhoneSession.Name = "barButtonItemPhoneSession";
			this.barButtonItemPhoneSession.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPhoneSession_ItemClick);
			// 
			// barSubItemAdmin
			// 
			this.barSubItemAdmin.Caption = "Администрирование";
			this.barSubItemAdmin.Id = 68;
			this.barSubItemAdmin.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPhoneSession),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMarginCall),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiOneAccount)});
			this.barSubItemAdmin.Name = "barSubItemAdmin";
			// 
			// bbiPhoneSession
			// 
			this.bbiPhoneSession.Caption = "Телефонная Сессия";
			this.bbiPhoneSession.Id = 72;
			this.bbiPhoneSession.Name = "bbiPhoneSession";
			this.bbiPhoneSession.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPhoneSession_ItemClick);
			// 
			// bbiMarginCall
			// 
			this.bbiMarginCall.Caption = "Принудительное закрытие";
			this.bbiMarginCall.Id = 73;
			this.bbiMarginCall.Name = "bbiMarginCall";
			this.bbiMarginCall.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMarginCall_ItemClick);
			// 
			// bbiOneAccount
			// 
			this.bbiOneAccount.Caption = "Информация по счету";
			this.bbiOneAccount.Id = 74;
			this.bbiOneAccount.Name = "bbiOneAccount";
			this.bbiOneAccount.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiOneAccount_ItemClick);
			// 
			// barButtonItem7
			// 
			this.barButtonItem7.Caption = "barButtonItem7";
			this.barButtonItem7.Id = 69;
			this.barButtonItem7.Name = "barButtonItem7";
			// 
			// barButtonItem8
			// 
			this.barButtonItem8.Id = 71;
			this.barButtonItem8.Name = "barButtonItem8";
			// 
			// barSubItem9
			// 
			this.barSubItem9.Caption = "Личный кабинет";
			this.barSubItem9.Glyph = global::GUI.ProjectResources.PrivateOffice;
			this.barSubItem9.Id = 75;
			this.barSubItem9.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiHome),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTransfer),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDividendCalendar),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemLimitService)});
			this.barSubItem9.Name = "barSubItem9";
			// 
			// barButtonItem9
			// 
			this.barButtonItem9.Caption = "Оценить Терминал";
			this.barButtonItem9.Glyph = global::GUI.ProjectResources.star;
			this.barButtonItem9.Id = 76;
			this.barButtonItem9.Name = "barButtonItem9";
			this.barButtonItem9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem9_ItemClick);
			// 
			// barButtonItem10
			// 
			this.barButtonItem10.Caption = "Справка";
			this.barButtonItem10.Id = 77;
			this.barButtonItem10.Name = "barButtonItem10";
			this.barButtonItem10.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem10_ItemClick);
			// 
			// barButtonItem11
			// 
			this.barButtonItem11.Caption = "История версий";
			this.barButtonItem11.Id = 78;
			this.barButtonItem11.Name = "barButtonItem11";
			this.barButtonItem11.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem11_ItemClick);
			// 
			// barSubItem10
			// 
			this.barSubItem10.Caption = "О программе";
            this.barSubItem10.Glyph = ProjectResources.OpenInformation;
            this.barSubItem10.Id = 79;
			this.barSubItem10.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem11),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem11),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem10)});
			this.barSubItem10.Name = "barSubItem10";
			// 
			// barSubItem11
			// 
			this.barSubItem11.Caption = "Помощник";
			this.barSubItem11.Id = 80;
			this.barSubItem11.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem13),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem12)});
			this.barSubItem11.Name = "barSubItem11";
			// 
			// barButtonItem13
			// 
			this.barButtonItem13.Caption = "Первые шаги";
			this.barButtonItem13.Id = 82;
			this.barButtonItem13.Name = "barButtonItem13";
			this.barButtonItem13.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem13_ItemClick);
			// 
			// barButtonItem12
			// 
			this.barButtonItem12.Caption = "Идеи и аналитика";
			this.barButtonItem12.Id = 81;
			this.barButtonItem12.Name = "barButtonItem12";
			this.barButtonItem12.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem12_ItemClick);
			// 
			// barButtonItemChatSupport
			// 
			this.barButtonItemChatSupport.Caption = "Онлайн-поддержка";
            this.barButtonItemChatSupport.Glyph = ProjectResources.ChatSupportIcon;
            this.barButtonItemChatSupport.Id = 84;
			this.barButtonItemChatSupport.Name = "barButtonItemChatSupport";
			this.barButtonItemChatSupport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemChatSupportClick);
			// 
			// popupMenu1
			// 
			this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem2)});
			this.popupMenu1.Manager = this.barManager1;
			this.popupMenu1.Name = "popupMenu1";
			// 
			// popupControl
			// 
			this.popupControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
			this.popupControl.Location = new System.Drawing.Point(527, 71);
			this.popupControl.Manager = this.barManager1;
			this.popupControl.Name = "popupControl";
			this.popupControl.Size = new System.Drawing.Size(32, 24);
			this.popupControl.TabIndex = 57;
			this.popupControl.Visible = false;
			this.popupControl.Popup += new System.EventHandler(this.popupControl_Popup);
			// 
			// panelControl1
			// 
			this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControl1.ContentImageAlignment = System.Drawing.ContentAlignment.TopLeft;
			this.panelControl1.Controls.Add(this.labelTime);
			this.panelControl1.Controls.Add(this.labelLogin);
			this.panelControl1.Controls.Add(this.labelVersion);
			this.panelControl1.Controls.Add(this.StartButton);
			this.panelControl1.Controls.Add(this.pictureBoxBell);
			this.panelControl1.Controls.Add(this.pictureBoxChat);
			this.panelControl1.Controls.Add(this.pictureBoxFE1);
			this.panelControl1.Controls.Add(this.ButtonClose);
			this.panelControl1.Controls.Add(this.pictureBoxFE2);
			this.panelControl1.Controls.Add(this.pictureBoxFE3);
			this.panelControl1.Controls.Add(this.pictureBoxFE4);
			this.panelControl1.Controls.Add(this.ButtonMinimize);
			this.panelControl1.Controls.Add(this.anchorButton);
			this.panelControl1.Controls.Add(this.ButtonKey);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(1280, 273);
			this.panelControl1.TabIndex = 67;
			// 
			// labelTime
			// 
			this.labelTime.BackColor = System.Drawing.Color.Transparent;
			this.labelTime.Font = new System.Drawing.Font("Tahoma", 10F);
			this.labelTime.ForeColor = System.Drawing.Color.Silver;
			this.labelTime.Location = new System.Drawing.Point(299, 129);
			this.labelTime.Name = "labelTime";
			this.labelTime.Size = new System.Drawing.Size(105, 17);
			this.labelTime.TabIndex = 74;
			this.labelTime.Text = "10:37:23 МСК";
			this.labelTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelLogin
			// 
			this.labelLogin.AutoSize = true;
			this.labelLogin.BackColor = System.Drawing.Color.Transparent;
			this.labelLogin.Font = new System.Drawing.Font("Tahoma", 10F);
			this.labelLogin.ForeColor = System.Drawing.Color.Silver;
			this.labelLogin.Location = new System.Drawing.Point(229, 165);
			this.labelLogin.Name = "labelLogin";
			this.labelLogin.Size = new System.Drawing.Size(36, 17);
			this.labelLogin.TabIndex = 75;
			this.labelLogin.Text = "login";
			this.labelLogin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelVersion
			// 
			this.labelVersion.BackColor = System.Drawing.Color.Transparent;
			this.labelVersion.Font = new System.Drawing.Font("Tahoma", 10F);
			this.labelVersion.ForeColor = System.Drawing.Color.Silver;
			this.labelVersion.Location = new System.Drawing.Point(299, 200);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(100, 17);
			this.labelVersion.TabIndex = 74;
			this.labelVersion.Text = "System.CodeDom.CodePropertyReferenceExpression";
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// StartButton
			// 
			this.StartButton.BackColor = System.Drawing.Color.Transparent;
            this.StartButton.BackgroundImage = ProjectResources.Icon_arrow_red_48_21;
            this.StartButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.StartButton.FlatAppearance.BorderSize = 0;
			this.StartButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.StartButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.StartButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.StartButton.Location = new System.Drawing.Point(0, 0);
			this.StartButton.Name = "StartButton";
			this.StartButton.Size = new System.Drawing.Size(24, 24);
			this.StartButton.TabIndex = 72;
			this.StartButton.UseVisualStyleBackColor = false;
			this.StartButton.Click += new System.EventHandler(this.ButtonLogo_Click);
			// 
			// pictureBoxBell
			// 
			this.pictureBoxBell.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxBell.BackgroundImage = ProjectResources.Bell_Silent;
			this.pictureBoxBell.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pictureBoxBell.Location = new System.Drawing.Point(505, 19);
			this.pictureBoxBell.Name = "pictureBoxBell";
			this.pictureBoxBell.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxBell.TabIndex = 70;
			this.pictureBoxBell.TabStop = false;
			this.pictureBoxBell.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxBell_MouseDoubleClick);
			// 
			// pictureBoxChat
			// 
			this.pictureBoxChat.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxChat.Padding = new System.Windows.Forms.Padding(4);
			this.pictureBoxChat.Image = global::GUI.ProjectResources.ChatEmpty;
			this.pictureBoxChat.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxChat.Name = "pictureBoxChat";
			this.pictureBoxChat.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxChat.TabStop = false;
			this.pictureBoxChat.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PictureBoxChatMouseDoubleClick);
			// 
			// pictureBoxFE1
			// 
			this.pictureBoxFE1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxFE1.BackgroundImage = global::GUI.ProjectResources.RedButton;
			this.pictureBoxFE1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pictureBoxFE1.Location = new System.Drawing.Point(392, 21);
			this.pictureBoxFE1.Name = "pictureBoxFE1";
			this.pictureBoxFE1.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxFE1.TabIndex = 67;
			this.pictureBoxFE1.TabStop = false;
			this.pictureBoxFE1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxFE1_MouseDoubleClick);
			// 
			// anchorButton
			// 
			this.anchorButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.anchorButton.BackColor = System.Drawing.Color.Transparent;
            this.anchorButton.Image = ProjectResources.Chain;
			this.anchorButton.IndexDefault = 0;
			this.anchorButton.IndexDefaultHover = 1;
			this.anchorButton.IndexPressed = 2;
			this.anchorButton.IndexPressedHover = 3;
			this.anchorButton.Location = new System.Drawing.Point(2298, 44);
			this.anchorButton.Name = "anchorButton";
			this.anchorButton.Size = new System.Drawing.Size(20, 20);
			this.anchorButton.TabIndex = 76;
			this.anchorButton.UseVisualStyleBackColor = false;
			this.anchorButton.Click += new System.EventHandler(this.AnchorButtonClick);
			// 
			// InvestIdeasNotificationButton
			// 
			this.InvestIdeasNotificationButton.BackColor = System.Drawing.Color.Transparent;
			this.InvestIdeasNotificationButton.BackgroundImage = global::GUI.ProjectResources.idea_btn;
			this.InvestIdeasNotificationButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.InvestIdeasNotificationButton.FlatAppearance.BorderSize = 0;
			this.InvestIdeasNotificationButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.InvestIdeasNotificationButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.InvestIdeasNotificationButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.InvestIdeasNotificationButton.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.InvestIdeasNotificationButton.ForeColor = System.Drawing.Color.FromArgb(246, 191, 101);
			this.InvestIdeasNotificationButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.InvestIdeasNotificationButton.Location = new System.Drawing.Point(78, 0);
			this.InvestIdeasNotificationButton.Name = "InvestIdeasNotificationButton";
			this.InvestIdeasNotificationButton.Size = new System.Drawing.Size(35, 24);
			this.InvestIdeasNotificationButton.TabIndex = 72;
			this.InvestIdeasNotificationButton.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.InvestIdeasNotificationButton.UseMnemonic = false;
			this.InvestIdeasNotificationButton.UseVisualStyleBackColor = false;
			this.InvestIdeasNotificationButton.Visible = false;
			this.InvestIdeasNotificationButton.Click += new System.EventHandler(this.InvestIdeasNotificationButton_Click);
			// 
			// popupMenuBase
			// 
			this.popupMenuBase.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiConnect),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDisconnect),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem4, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.openWindowsMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiNewOrder),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem6),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCertificates),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem9),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem3),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPreferences),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiStatistic),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem9),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemAdmin),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem10),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemChatSupport)});
			this.popupMenuBase.Manager = this.barManager1;
			this.popupMenuBase.Name = "popupMenuBase";
			this.popupMenuBase.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuBase_BeforePopup);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1280, 273);
			this.Controls.Add(this.panelControl1);
			this.Controls.Add(this.popupControl);
			this.Controls.Add(this.newsPopupControl);
			this.Controls.Add(this.InvestIdeasNotificationButton);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(800, 0);
			this.Name = "MainForm";
			this.Text = "Зентра Трейд";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
			this.Load += new System.EventHandler(this.MainControl_Load);
			this.InputLanguageChanged += new System.Windows.Forms.InputLanguageChangedEventHandler(this.MainControl_InputLanguageChanged);
			this.Shown += new System.EventHandler(this.MainControl_Shown);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainForm_HelpRequested);
			this.Move += new System.EventHandler(this.MainFormMove);
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFE2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFE3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFE4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.newsPopupControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxBell)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxChat)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFE1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenuBase)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
