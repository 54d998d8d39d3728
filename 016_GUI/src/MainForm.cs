namespace GUI {
	using System;
	using System.Net.Http;
	using System.Runtime.Versioning;
	using System.Security.Principal;
	using System.Windows.Forms;
	using System.Windows.Interop;
	using LordaRex;
	using LordaRex.Infrastructure;
	using DevExpress.Utils;
	using DevExpress.Utils.Menu;
	using DevExpress.XtraBars;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Base;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraGrid.Views.Grid.ViewInfo;
	using DevExpress.XtraTreeList;
	using DevExpress.XtraTreeList.Columns;
	using DevExpress.XtraWizard;
	using Microsoft.Win32;
	using Microsoft.Web.WebView2.Core;
	using Microsoft.Web.WebView2.WinForms;
	using Newtonsoft.Json;

	public partial class MainForm : ADForm,
        LordaRex.Infrastructure.IOpenFileDialogHost {


        #region Constans

        /// <summary>
        /// Public static and not readonly, so any assignment changes the height every later reader
        /// sees.
        /// </summary>
        public static int MainHeight = 34;

        /// <summary>
        /// Zero or more digits with no anchors, so the empty string matches, and Regex.IsMatch
        /// finds a match inside any input unless the caller anchors the pattern.
        /// </summary>
        public static readonly string AccountOnly = @"\d*";
        /// <summary>
        /// The doubled braces escape String.Format, so the pattern becomes \d*(\-\d{3})?: an
        /// account number optionally followed by a dash and exactly three sub-account digits, e.g.
        /// "12345-001" or "12345".
        /// </summary>
        public static readonly string AccountSubAccountRegExp = String.Format(@"{0}(\-\d{{3}})?", AccountOnly);

        #endregion // Constants

        #region Nested Type: DesktopAttachType

        /// <summary>
        /// None is 2 rather than 0, so default(DesktopAttachType) and uninitialised fields mean
        /// Top, not undocked.
        /// </summary>
        public enum DesktopAttachType {
            Top = 0,

            Bottom = 1,

            None = 2
        }

        #endregion
    }
}
