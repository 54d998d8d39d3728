using System.Net;
using System.Windows.Forms;

using SELRABEX.Common.DataStructures;

using DevExpress.XtraEditors;

namespace GUI
{
	/// <summary>
	/// Body pane of the news window: the subject, time and text of one news item in a browser
	/// inside a group box. webBrowser.Tag holds the id of the item shown (-1 for none).
	/// </summary>
	public class NewsDetailControl : XtraUserControl
	{
		public GroupControl groupControl;
		public WebBrowser webBrowser;

		public NewsDetailControl()
		{
			this.groupControl = new GroupControl();
			this.webBrowser = new WebBrowser();
			this.groupControl.Dock = DockStyle.Fill;
			this.groupControl.Text = "Новость";
			this.webBrowser.Dock = DockStyle.Fill;
			this.webBrowser.AllowWebBrowserDrop = false;
			this.webBrowser.IsWebBrowserContextMenuEnabled = false;
			this.webBrowser.Tag = -1;
			this.groupControl.Controls.Add(this.webBrowser);
			this.Controls.Add(this.groupControl);
			this.Dock = DockStyle.Fill;
			this.webBrowser.DocumentText = "<html><body></body></html>";
		}

		/// <summary>
		/// Shows the given news item; null empties the pane.
		/// </summary>
		public void UpdateBody(NewsEntity news)
		{
			if (news == null)
			{
				this.webBrowser.Tag = -1;
				this.groupControl.Text = "";
				this.webBrowser.DocumentText = "<html><body></body></html>";
				return;
			}
			this.webBrowser.Tag = news.IdNews;
			this.groupControl.Text = news.SubjectNews;
			// The body comes as HTML from the news feed; the subject and time are plain text.
			this.webBrowser.DocumentText = string.Format("<html><body><b>{0}</b><br/><i>{1:dd.MM.yyyy HH:mm}</i><br/><br/>{2}</body></html>",
				WebUtility.HtmlEncode(news.SubjectNews ?? ""), news.DtNews, news.BodyNews ?? "");
		}
	}
}
