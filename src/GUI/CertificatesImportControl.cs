/*
 * Shows a list of raw certificates in a grid and lets the user import one into the client's
 * certificate set. The constructor turns each byte array into a CertificateRow, then fills a
 * DataTable from those rows and binds the grid to it. A double-click on a row or the import button
 * sends the chosen row to ImportCert. ImportCert enforces a cap on client certificates, asks for
 * confirmation, signs a test message with the certificate and sends an enrollment packet. It then
 * closes the parent form with OK; the cancel button closes it with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;

namespace GUI
{
    public class CertificatesImportControl : ADControl
    {
        /// <summary>
        /// Holds the rows in fill order, so each row's Id is also its index here; ImportCert reads
        /// certificate bytes from this list rather than from the grid.
        /// </summary>
        private readonly List<CertificateRow> _list = new List<CertificateRow>();
        /// <summary>
        /// Its columns are generated from CertificateRow members by name, matching the grid column
        /// Names set in InitializeComponent.
        /// </summary>
        private readonly System.Data.DataTable _dataTable;

        private System.ComponentModel.IContainer components;
        internal ADGridControl gridControl;
        internal ADGridView gridView;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private BandedGridColumn Algorithm;
        private BandedGridColumn Issuer;
        private BandedGridColumn Id;
        private BandedGridColumn Subject;
        private BandedGridColumn ValidTo;
        private GridBand gridBand1;
        private PanelControl panelControl1;
        private SimpleButton simpleButtonWithdraw;
        private SimpleButton buttonNewCertificate;
        private PopupControlContainer popupControlContainer;
        internal SimpleButton simpleButton1;
        private CheckEdit checkEdit3;
        private CheckEdit checkEdit2;
        private CheckEdit checkEdit1;
        internal LabelButton lWithDrawToolTip;
        internal SimpleButton withdrawTimeOk;

        /// <summary>
        /// Each array in list must be a parseable certificate, or building its CertificateRow
        /// throws.
        /// </summary>
        public CertificatesImportControl(List<byte[]> list)
        {
            // Must run first, since gridControl is created there and GenerateDataTable is called
            // on it.
            InitializeComponent();
            // Таблица с данными - основа для грида
            _dataTable = gridControl.GenerateDataTable(typeof (CertificateRow), DataTableFields.ByName);
            FillDataTable(list);
            // Binding happens after the fill, so the grid receives the complete table at once.
            gridControl.DataSource = _dataTable;
        }

        private void FillDataTable(List<byte[]> list)
        {
            // Clearing both the list and the table keeps every Id equal to its list index if the
            // fill runs again.
            _list.Clear();
            // BeginLoadData suspends notifications and constraints during the bulk fill, and
            // EndLoadData turns them back on.
            _dataTable.BeginLoadData();
            _dataTable.Rows.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                // The row Id is its position in _list, so the Id read back in ImportCert indexes
                // _list directly.
                CertificateRow myRow= new CertificateRow(i, list[i]);
                _list.Add(myRow);
                System.Data.DataRow row = _dataTable.NewRow();
                Engine.UpdateRowFromEntity(row, myRow);
                _dataTable.Rows.Add(row);
            }
            _dataTable.EndLoadData();
        }

        /// <summary>
        /// Only a left-button double-click that lands on a data row triggers an import; a
        /// double-click on a header or an empty area is ignored.
        /// </summary>
        private void gridView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // A double-click is detected from the click count on MouseDown.
            if (e.Clicks == 2) //Двойной клик - Импортировать
            {
                GridHitInfo hi = gridView.CalcHitInfo(e.Location);
                // Попали в строку грида или нет?
                if (hi.InRow)
                {
                    // The result is discarded because ImportCert sets the form's DialogResult
                    // itself on success.
                    ImportCert(gridView.GetDataRow(hi.RowHandle));
                }
            }
        }

        /// <summary>
        /// Returns false when the limit is reached, the user cancels, the row is null, the index is
        /// out of range, the context fails to load or the test signature fails. Setting the parent form's DialogResult here
        /// closes a modal dialog.
        /// </summary>
        private bool ImportCert(System.Data.DataRow dr)
        {
            // The count is read on every attempt, so certificates added since the dialog opened
            // are included.
            int amount = Core.DataStorageShared.ClientCertificates.Count;
            // The count of existing client certificates caps imports at 5. Past this check amount
            // is at most 4, so the prompt offers at least 1; with amount 3 it shows 2.
            if (amount >= 5)
            {
                XtraMessageBox.Show(this, "Создано максимально допустимое количество сертификатов.\nУдалите ненужные и повторите операцию завтра.", "Импортировать сертификат", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // Any answer other than OK stops here, before the row is examined.
            if (XtraMessageBox.Show(this, string.Format("Разрешается создание 5 сертификатов.\nДоступно для создания {0}\n\nПродолжить?", Math.Max(0, 5 - amount)), "Импортировать сертификат",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                return false;

            if (dr != null)
            {
                // Look up by the Id column, not the row handle, because the grid is sorted by
                // ValidTo and the display order differs from _list order.
                int index = (int) dr[Id.Name];
                // This guards only the upper bound of the index.
                if (index < _list.Count)
                {
                    CertificateRow row = _list[index];
                    ADCrypto.Context ctx;
                    // If the context fails to load, control falls through to return false, and no
                    // unload happens because no context was obtained.
                    if (ADCrypto.LoadContext(row.Cert, out ctx))
                    {
                        byte[] testSignature;
                        // Добавляем для сертификата тестовую подпись
                        bool signed = ADCrypto.SignMessage("Текст поручения.", ctx.SignerCertificate.Certificate, false, out testSignature);
                        if (signed)
                        {
                            EnrollCertificateEntity entity = new EnrollCertificateEntity
                            {
                                Description = ADUtils.GetNewCertificateName(),
                                Alias = row.Issuer,
                                Certificate = row.Cert,
                                TestSignature = testSignature,
                            };
                            // The packet is sent only when the test signature was produced.
                            Core.ConnectionManager.Instance.SendPacket(entity, FrontEndType.Trade);
                        }
                        // The context is unloaded after the signing attempt whether or not the
                        // signature was produced.
                        ADCrypto.UnloadContext(ctx);
                        if (!signed)
                            return false;
                        // This requires the control to be hosted on a form; for a modal dialog,
                        // setting this closes it.
                        ParentForm.DialogResult = DialogResult.OK;
                        return true;
                    }                    
                }
            }
            return false;
        }

        /// <summary>
        /// Добавление нового сертификата
        /// </summary>
        private void buttonNewCertificate_Click(object sender, EventArgs e)
        {
            // Returns grid row handles, which GetDataRow maps back to DataTable rows regardless of
            // sort order.
            int[] rows = gridView.GetSelectedRows();
            // Import runs only when exactly one row is selected.
            if (rows != null && rows.Length == 1)
            {
                if (ImportCert(gridView.GetDataRow(rows[0])))
                    ParentForm.DialogResult = DialogResult.OK;
            }
        }

        private void simpleButtonWithdraw_Click(object sender, EventArgs e)
        {
            // Closes a modal host form with Cancel, and nothing is imported.
            ParentForm.DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with ascending sort on ValidTo, which is why ImportCert looks rows up by
        /// Id. It also builds a bottom panel holding the cancel and import buttons and a popup
        /// container with three radio options in one group. Column Names must stay equal to
        /// CertificateRow member names for the generated table to bind.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridControl = new ADGridControl();
            this.gridView = new ADGridView();
            this.gridBand1 = new GridBand();
            this.Algorithm = new BandedGridColumn();
            this.Subject = new BandedGridColumn();
            this.Issuer = new BandedGridColumn();
            this.ValidTo = new BandedGridColumn();
            this.Id = new BandedGridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.panelControl1 = new PanelControl();
            this.simpleButtonWithdraw = new SimpleButton();
            this.buttonNewCertificate = new SimpleButton();
            this.popupControlContainer = new PopupControlContainer(this.components);
            this.simpleButton1 = new SimpleButton();
            this.checkEdit3 = new CheckEdit();
            this.checkEdit2 = new CheckEdit();
            this.checkEdit1 = new CheckEdit();
            this.lWithDrawToolTip = new LabelButton();
            this.withdrawTimeOk = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupControlContainer)).BeginInit();
            this.popupControlContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Dock = DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.gridControl.Size = new System.Drawing.Size(898, 382);
            this.gridControl.TabIndex = 1;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridView.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridView.Bands.AddRange(new GridBand[] {
            this.gridBand1});
            this.gridView.Columns.AddRange(new BandedGridColumn[] {
            this.Algorithm,
            this.Issuer,
            this.Id,
            this.Subject,
            this.ValidTo});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.MinRowHeightCorrection = 0;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.ColumnAutoWidth = true;
            this.gridView.OptionsView.ShowBands = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.True;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.ShowHorizontalLine = true;
            this.gridView.SortInfo.AddRange(new GridColumnSortInfo[] {
            new GridColumnSortInfo(this.ValidTo, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView.MouseDown += new MouseEventHandler(this.gridView_MouseDown);
            // 
            // gridBand1
            // 
            this.gridBand1.Caption = "gridBand1";
            this.gridBand1.Columns.Add(this.Algorithm);
            this.gridBand1.Columns.Add(this.Subject);
            this.gridBand1.Columns.Add(this.Issuer);
            this.gridBand1.Columns.Add(this.ValidTo);
            this.gridBand1.Name = "gridBand1";
            this.gridBand1.Width = 896;
            // 
            // Algorithm
            // 
            this.Algorithm.Caption = "Алгоритм";
            this.Algorithm.Name = "Algorithm";
            this.Algorithm.OptionsColumn.AllowSize = false;
            this.Algorithm.OptionsColumn.FixedWidth = true;
            this.Algorithm.Visible = true;
            this.Algorithm.Width = 84;
            // 
            // Subject
            // 
            this.Subject.Caption = "Владелец";
            this.Subject.Name = "Subject";
            this.Subject.Visible = true;
            this.Subject.Width = 175;
            // 
            // Issuer
            // 
            this.Issuer.Caption = "Издатель";
            this.Issuer.Name = "Issuer";
            this.Issuer.Visible = true;
            this.Issuer.Width = 516;
            // 
            // ValidTo
            // 
            this.ValidTo.Caption = "Действителен до";
            this.ValidTo.DisplayFormat.FormatString = "dd.MM.yyyy";
            this.ValidTo.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.ValidTo.Name = "ValidTo";
            this.ValidTo.Visible = true;
            this.ValidTo.Width = 121;
            // 
            // Id
            // 
            this.Id.Caption = "Id";
            this.Id.Name = "Id";
            this.Id.Visible = true;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.simpleButtonWithdraw);
            this.panelControl1.Controls.Add(this.buttonNewCertificate);
            this.panelControl1.Controls.Add(this.popupControlContainer);
            this.panelControl1.Dock = DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 382);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(898, 37);
            this.panelControl1.TabIndex = 29;
            // 
            // simpleButtonWithdraw
            // 
            this.simpleButtonWithdraw.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.simpleButtonWithdraw.Location = new System.Drawing.Point(789, 7);
            this.simpleButtonWithdraw.Name = "simpleButtonWithdraw";
            this.simpleButtonWithdraw.Size = new System.Drawing.Size(104, 23);
            this.simpleButtonWithdraw.TabIndex = 115;
            this.simpleButtonWithdraw.Text = "Отмена";
            this.simpleButtonWithdraw.Click += new EventHandler(this.simpleButtonWithdraw_Click);
            // 
            // buttonNewCertificate
            // 
            this.buttonNewCertificate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonNewCertificate.Location = new System.Drawing.Point(663, 7);
            this.buttonNewCertificate.Name = "buttonNewCertificate";
            this.buttonNewCertificate.Size = new System.Drawing.Size(120, 23);
            this.buttonNewCertificate.TabIndex = 0;
            this.buttonNewCertificate.Text = "Импортировать";
            this.buttonNewCertificate.Click += new EventHandler(this.buttonNewCertificate_Click);
            // 
            // popupControlContainer
            // 
            this.popupControlContainer.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.popupControlContainer.CloseOnOuterMouseClick = false;
            this.popupControlContainer.Controls.Add(this.simpleButton1);
            this.popupControlContainer.Controls.Add(this.checkEdit3);
            this.popupControlContainer.Controls.Add(this.checkEdit2);
            this.popupControlContainer.Controls.Add(this.checkEdit1);
            this.popupControlContainer.Controls.Add(this.lWithDrawToolTip);
            this.popupControlContainer.Controls.Add(this.withdrawTimeOk);
            this.popupControlContainer.Location = new System.Drawing.Point(47, 52);
            this.popupControlContainer.Name = "popupControlContainer";
            this.popupControlContainer.Size = new System.Drawing.Size(189, 138);
            this.popupControlContainer.TabIndex = 112;
            this.popupControlContainer.Visible = false;
            // 
            // simpleButton1
            // 
            this.simpleButton1.AllowFocus = false;
            this.simpleButton1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.simpleButton1.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.simpleButton1.Appearance.Options.UseFont = true;
            this.simpleButton1.DialogResult = DialogResult.Cancel;
            this.simpleButton1.Location = new System.Drawing.Point(30, 109);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(75, 26);
            this.simpleButton1.TabIndex = 106;
            this.simpleButton1.Text = "Отмена";
            // 
            // checkEdit3
            // 
            this.checkEdit3.Location = new System.Drawing.Point(4, 80);
            this.checkEdit3.Name = "checkEdit3";
            this.checkEdit3.Properties.Caption = "DSA";
            this.checkEdit3.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEdit3.Properties.RadioGroupIndex = 1;
            this.checkEdit3.Size = new System.Drawing.Size(75, 19);
            this.checkEdit3.TabIndex = 105;
            this.checkEdit3.TabStop = false;
            // 
            // checkEdit2
            // 
            this.checkEdit2.Location = new System.Drawing.Point(4, 55);
            this.checkEdit2.Name = "checkEdit2";
            this.checkEdit2.Properties.Caption = "RSA";
            this.checkEdit2.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEdit2.Properties.RadioGroupIndex = 1;
            this.checkEdit2.Size = new System.Drawing.Size(75, 19);
            this.checkEdit2.TabIndex = 104;
            this.checkEdit2.TabStop = false;
            // 
            // checkEdit1
            // 
            this.checkEdit1.EditValue = true;
            this.checkEdit1.Location = new System.Drawing.Point(4, 30);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "ГОСТ (требуется Crypto Pro)";
            this.checkEdit1.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEdit1.Properties.RadioGroupIndex = 1;
            this.checkEdit1.Size = new System.Drawing.Size(178, 19);
            this.checkEdit1.TabIndex = 103;
            // 
            // lWithDrawToolTip
            // 
            this.lWithDrawToolTip.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lWithDrawToolTip.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lWithDrawToolTip.AutoSizeMode = LabelAutoSizeMode.None;
            this.lWithDrawToolTip.ButtonEnabled = false;
            this.lWithDrawToolTip.Location = new System.Drawing.Point(0, 7);
            this.lWithDrawToolTip.Name = "lWithDrawToolTip";
            this.lWithDrawToolTip.Size = new System.Drawing.Size(182, 16);
            this.lWithDrawToolTip.TabIndex = 102;
            this.lWithDrawToolTip.Text = "Тип сертификата";
            // 
            // withdrawTimeOk
            // 
            this.withdrawTimeOk.AllowFocus = false;
            this.withdrawTimeOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.withdrawTimeOk.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.withdrawTimeOk.Appearance.Options.UseFont = true;
            this.withdrawTimeOk.DialogResult = DialogResult.OK;
            this.withdrawTimeOk.Location = new System.Drawing.Point(111, 109);
            this.withdrawTimeOk.Name = "withdrawTimeOk";
            this.withdrawTimeOk.Size = new System.Drawing.Size(75, 26);
            this.withdrawTimeOk.TabIndex = 97;
            this.withdrawTimeOk.Text = "OK";
            // 
            // CertificatesImportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.panelControl1);
            this.Name = "CertificatesImportControl";
            this.Size = new System.Drawing.Size(898, 419);
            this.Controls.SetChildIndex(this.panelControl1, 0);
            this.Controls.SetChildIndex(this.gridControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupControlContainer)).EndInit();
            this.popupControlContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Wraps one raw certificate for the grid, exposing the fields the columns bind to by name.
    /// </summary>
    public class CertificateRow
    {
        /// <summary>
        /// The raw bytes are kept unchanged so ImportCert can load a signing context from them and
        /// send them in the enrollment packet.
        /// </summary>
        public byte[] Cert;
        public CertificateRow(int id, byte[] cert)
        {
            Cert = cert;
            // Parsed once here; malformed bytes throw a CryptographicException.
            X509 = new System.Security.Cryptography.X509Certificates.X509Certificate2(cert);
            Id = id;
        }

        /// <summary>
        /// Backs every read-only display property, so each property reads the certificate parsed in
        /// the constructor.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 X509;

        /// <summary>
        /// Set to the row's position in the constructor's input list, which ImportCert uses as an
        /// index into _list.
        /// </summary>
        public int Id { get; set; }
        public string Type {get{return "???";}}
        /// <summary>
        /// The issuer's common name is shown in the grid and also becomes the Alias of the
        /// enrollment entity.
        /// </summary>
        public string Issuer { get { return global::Templates.MyExtensions.CommonName(X509.IssuerName); } }
        public string Algorithm { get { return X509.AlgorithmFriendlyName(); } }
        /// <summary>
        /// The grid sorts on this expiry time in ascending order and shows it as dd.MM.yyyy.
        /// </summary>
        public DateTime ValidTo { get { return X509.NotAfter; } }
        public string Subject { get { return global::Templates.MyExtensions.CommonName(X509.SubjectName); } }
    }
}
