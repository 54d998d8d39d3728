/*
 * Preferences panel that loads the form control's InnerIndent into a spin editor and writes the
 * edited value back on store.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
	public partial class InnerIndentModule : XtraUserControl, IPreferencesModule
	{
		public InnerIndentModule()
		{
			InitializeComponent();
		}

		#region IPreferencesModule Members

		public void LoadSettings(BaseForm form)
		{
			spinEditRowInnerIndent.Value = form.control.InnerIndent;
		}

		public void StoreSettings(BaseForm form)
		{
			// EditValue holds a boxed decimal, so it is unboxed as decimal first and then
			// truncated to int.
			form.control.InnerIndent = (int) (decimal) spinEditRowInnerIndent.EditValue;
		}

		public Control GetControl()
		{
			return this;
		}

		#endregion
	}
}
