using System.Drawing;
using System.Windows.Forms;

using SELRABEX.Common.DataStructures;

namespace GUI
{
	/// <summary>
	/// Pop-up with the body of one news item (NewsDetailControl), shown where the user clicked a
	/// news row or a news notification. It takes the focus when shown and hides when it loses it.
	/// </summary>
	public class NewsPopupControl : ADPopupForm
	{
		private const int WS_EX_NOACTIVATE = 0x08000000;
		private static NewsPopupControl instance;
		private readonly NewsDetailControl detail;

		public static NewsPopupControl Instance
		{
			get { return instance == null || instance.IsDisposed ? (instance = new NewsPopupControl()) : instance; }
		}

		private NewsPopupControl()
		{
			Size = new Size(420, 320);
			detail = new NewsDetailControl();
			Controls.Add(detail);
			Deactivate += (s, e) => Hide();
			KeyPreview = true;
			KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) Hide(); };
		}

		protected override bool ShowWithoutActivation
		{
			get { return false; }
		}

		protected override CreateParams CreateParams
		{
			get
			{
				// Unlike the other pop-ups this one is activated, so that losing the focus hides it.
				CreateParams cp = base.CreateParams;
				cp.ExStyle &= ~WS_EX_NOACTIVATE;
				return cp;
			}
		}

		/// <summary>
		/// Shows the news item at the given screen point, kept inside that point's screen.
		/// </summary>
		public void UpdateBody(Point location, NewsEntity news)
		{
			detail.UpdateBody(news);
			Rectangle area = Screen.FromPoint(location).WorkingArea;
			Location = new Point(System.Math.Max(area.Left, System.Math.Min(location.X, area.Right - Width)),
								 System.Math.Max(area.Top, System.Math.Min(location.Y, area.Bottom - Height)));
			Show();
			Activate();
		}
	}
}
