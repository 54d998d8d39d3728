/*
 * Preferences panel for row backgrounds: LoadSettings copies the form control's row color, odd-row
 * color and zebra flag into the editors, and StoreSettings writes them back.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
	public partial class MainBackgroundModule : XtraUserControl, IPreferencesModule
	{
		public MainBackgroundModule(bool showZevra = true)
		{
			InitializeComponent();
			// Without zebra, the panel keeps only the main-color row and shrinks to 30 pixels.
			if (!showZevra)
			{
				ControlOddRowColor.Visible = false;
				UseZevra.Visible = false;
				Height = 30;
			}
		}

		#region IPreferencesModule Members

		public virtual void LoadSettings(BaseForm form)
		{
			ControlRowColor.Color = form.control.RowColor;
			ControlOddRowColor.Color = form.control.OddRowColor;
			UseZevra.Checked = form.control.UseZevra;
		}

		public virtual void StoreSettings(BaseForm form)
		{
			// Hidden editors are still written back, so their loaded values pass through
			// unchanged.
			form.control.RowColor = ControlRowColor.Color;
			form.control.OddRowColor = ControlOddRowColor.Color;
			form.control.UseZevra = UseZevra.Checked;
		}

		public Control GetControl()
		{
			return this;
		}

		#endregion
	}
}
