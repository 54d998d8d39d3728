/*
 * Shows context help in an embedded browser. Each ShowHelp overload turns its caller into a help
 * id and passes it to LoadHelp, then shows the form. LoadHelp prefers a help page stored beside
 * the executable and falls back to a web address picked by ApplicationInfo.IsInternal. The id is
 * added to the page address as an anchor.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Core;

namespace GUI
{
	public class HelpForm : DevExpress.XtraEditors.XtraForm
	{
		#region Local vars

		private System.Windows.Forms.ToolTip toolTip;
		public System.Windows.Forms.WebBrowser webBrowser1;
		private System.Windows.Forms.Panel panelWithButtons;
		public System.Windows.Forms.Label Url;
		private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
		#endregion

		#region Constants

		/// <summary>
		/// Appended to the executable's directory, so it starts with a backslash; when no file
		/// exists there, the web address is used instead.
		/// </summary>
		private const string LocalPathToHelpFiles = "\\ru-RU\\HELP\\Default.htm";
		private string HttpPathToHelpFiles
		{
			get
			{
				if (ApplicationInfo.IsInternal)
				{
					return @"http://helpsite-internal.example/ad4help/default.htm";
				}
				return @"http://www.helpsite.example/ad4help/default.htm";
			}
		}

		#endregion

		#region Constructors

		public HelpForm()
		{
			InitializeComponent();
		}
		
		#endregion
		
		#region Local vars

		private System.ComponentModel.IContainer components;

		#endregion

		#region Events

		private void simpleButtonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion

		#region Public methods

		public void ShowHelp(BaseForm baseForm)
		{
			if (baseForm == null)
				throw new ArgumentNullException("baseForm");
			// The id is the type name of the form's hosted control when one is set, otherwise the
			// form's caption.
			if (LoadHelp(baseForm.control != null ? baseForm.control.GetType().Name : baseForm.Caption))
				Show();
		}
		public void ShowHelp(Control control)
		{
			if (LoadHelp(control != null ? control.GetType().Name : ""))
				Show();
		}

		#endregion

		#region Private methods
		private bool LoadHelp(string id)
		{
			string assemblyLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string pathToHelp = string.Format("{0}{1}", assemblyLocation, LocalPathToHelpFiles);
			if (!File.Exists(pathToHelp))
				pathToHelp = HttpPathToHelpFiles;

			// For example, id "OrdersView" gives "...default.htm#cshid=OrdersView"; an empty id
			// leaves the bare page address.
			if (!string.IsNullOrEmpty(id))
				pathToHelp = pathToHelp + @"#cshid=" + id;

			Uri result;
			// An invalid path leaves the browser on its previous page, yet true is still returned,
			// so the form opens anyway.
			if (Uri.TryCreate(pathToHelp, UriKind.Absolute, out result))
			{
				webBrowser1.Url = result;
				Url.Text = pathToHelp;
			}
			// The address label is visible only in internal builds.
			Url.Visible = ApplicationInfo.IsInternal;
			return true;
		}
		
		/// <summary>
		/// Files under 5242880 bytes are read whole; larger files return only their last 5242880
		/// bytes.
		/// </summary>
		private static byte[] ReadAllBytes(string path)
		{
			int fileLength = (int)new FileInfo(path).Length;
			if (fileLength < 5242880)
			{
				return File.ReadAllBytes(path);
			}
			byte[] array = new byte[5242880];
			using (FileStream fileStream = File.OpenRead(path))
			{
				fileStream.Position = (long)(fileLength - 5242880);
				fileStream.Read(array, 0, 5242880);
			}
			return array;
		}
		#endregion

		#region Windows Form Designer generated code (C#)
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpForm));
			this.toolTip = new System.Windows.Forms.ToolTip();
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.panelWithButtons = new System.Windows.Forms.Panel();
			this.Url = new System.Windows.Forms.Label();
			this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
			this.panelWithButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolTip
			// 
			this.toolTip.ToolTipTitle = "Выбрана нелатинская раскладка";
			// 
			// webBrowser1
			// 
			resources.ApplyResources(this.webBrowser1, "webBrowser1");
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.ScriptErrorsSuppressed = true;
			this.webBrowser1.Url = new System.Uri("http://www.helpsite.example/", System.UriKind.Absolute);
			// 
			// panelWithButtons
			// 
			this.panelWithButtons.Controls.Add(this.Url);
			this.panelWithButtons.Controls.Add(this.simpleButtonCancel);
			resources.ApplyResources(this.panelWithButtons, "panelWithButtons");
			this.panelWithButtons.Name = "panelWithButtons";
			// 
			// Url
			// 
			resources.ApplyResources(this.Url, "Url");
			this.Url.Name = "Url";
			// 
			// simpleButtonCancel
			// 
			resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
			this.simpleButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.simpleButtonCancel.Name = "simpleButtonCancel";
			this.simpleButtonCancel.Click += new System.EventHandler(this.simpleButtonCancel_Click);
			// 
			// HelpForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.webBrowser1);
			this.Controls.Add(this.panelWithButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "HelpForm";
			this.ShowIcon = false;
			this.panelWithButtons.ResumeLayout(false);
			this.panelWithButtons.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
