/*
 * Lists the client's certificates from DataStorageShared.ClientCertificates in a grid and opens an
 * import dialog fed with certificates from the current user's personal store. FillCertificates
 * rebuilds the grid in full, once at construction and again, on the UI thread, whenever the
 * ClientCertificate table finishes loading. The expiry column is read from each certificate's raw
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Core;
using DevExpress.XtraEditors;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace GUI
{
    /// <summary>
    /// Сертификаты: the client's signing certificates the server holds, and the import of a
    /// certificate of the user's store (CertificatesImportControl in a dialog).
    /// </summary>
    public class CertificatesControl : ADControl
    {
        private DataTable _table;
        internal ADGridControl gridControl;
        internal ADGridView gridView;
        private PanelControl panelButtons;
        private SimpleButton buttonImport;

        public CertificatesControl(BaseForm parent) : base(parent)
        {
            InitializeComponent();
            Type = FormType.Certificates;
            DataStorageShared.OnTableLoaded += DataStorageShared_OnTableLoaded;
            FillCertificates();
        }

        /// <summary>
        /// One row per certificate: its number, description, alias, state, type and expiry.
        /// </summary>
        public void FillCertificates()
        {
            // Clears and refills the whole table, ordered by IdCertificate.
            _table.BeginLoadData();
            _table.Clear();
            foreach (ClientCertificateEntity certificate in DataStorageShared.ClientCertificates.Values.OrderBy(c => c.IdCertificate))
            {
                DataRow row = _table.NewRow();
                ControlTableUpdater.ApplyUpdates(GetType(), row, certificate);
                // The expiry date comes from parsing the certificate bytes, not from a field of
                // the entity.
                row["ValidTo"] = ValidTo(certificate.Certificate);
                _table.Rows.Add(row);
            }
            _table.EndLoadData();
        }

        private static object ValidTo(byte[] certificate)
        {
            try
            {
                // A missing certificate, or bytes that X509Certificate2 cannot parse, leave the
                // cell empty (DBNull) instead of failing the whole fill.
                return certificate == null ? (object)DBNull.Value : new X509Certificate2(certificate).NotAfter;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Certificates of the user's store that carry a private key, offered for import.
        /// </summary>
        private static List<byte[]> StoreCertificates()
        {
            // Opens the current user's personal store; the finally closes it even when reading
            // throws.
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                // Only certificates that have a private key are offered, and they are passed on as
                // their raw encoded bytes.
                return store.Certificates.Cast<X509Certificate2>().Where(c => c.HasPrivateKey).Select(c => c.RawData).ToList();
            }
            finally
            {
                store.Close();
            }
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            // The dialog is modal over this control, and using disposes the form, with the import
            // control in it, once it closes.
            using (var form = new XtraForm { Text = "Импортировать сертификат", StartPosition = FormStartPosition.CenterParent, Size = new System.Drawing.Size(600, 300) })
            {
                var import = new CertificatesImportControl(StoreCertificates()) { Dock = DockStyle.Fill };
                form.Controls.Add(import);
                form.ShowDialog(this);
            }
        }

        private void DataStorageShared_OnTableLoaded(EntityType type)
        {
            // Loads of other tables are ignored.
            if (type == EntityType.ClientCertificate)
                ScreenGrid.OnUi(this, FillCertificates);
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the static event, so the control is neither kept alive nor refilled
            // after disposal.
            if (disposing)
                DataStorageShared.OnTableLoaded -= DataStorageShared_OnTableLoaded;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid keyed by IdCertificate, with ValidTo shown as day.month.year, and a
        /// bottom panel that holds the import button.
        /// </summary>
        private void InitializeComponent()
        {
            gridControl = new ADGridControl();
            gridView = new ADGridView();
            ScreenGrid.Init(gridControl, gridView);
            ScreenGrid.Band(gridView, "Сертификат",
                ScreenGrid.Column("IdCertificate", "Номер"), ScreenGrid.Column("Description", "Описание"), ScreenGrid.Column("Alias", "Издатель"));
            ScreenGrid.Band(gridView, "Состояние",
                ScreenGrid.Column("State", "Состояние"), ScreenGrid.Column("Type", "Тип"), ScreenGrid.Column("ValidTo", "Действителен до", "dd.MM.yyyy"));
            _table = ScreenGrid.Table(gridView, "IdCertificate");
            gridControl.DataSource = _table;

            buttonImport = new SimpleButton { Text = "Импортировать", Name = "buttonImport", Location = new System.Drawing.Point(5, 5), Size = new System.Drawing.Size(110, 23) };
            buttonImport.Click += buttonImport_Click;
            panelButtons = new PanelControl { Dock = DockStyle.Bottom, Height = 33, Name = "panelButtons" };
            panelButtons.Controls.Add(buttonImport);
            GridControl = gridControl;
            Controls.Add(gridControl);
            Controls.Add(panelButtons);
            Name = "CertificatesControl";
            Size = new System.Drawing.Size(600, 300);
        }
    }
}
