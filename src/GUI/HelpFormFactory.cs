/*
 * Builds a resizable 950x800 web view form that opens the help index. The Control and BaseForm
 * overloads turn their argument into an id string and pass it to the string overload, which adds
 * the id to the address as a context anchor.
 */
using System;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using GUI.Views.Forms;
using System.Drawing;

namespace GUI
{
	/// <summary>
	/// Фабрика форм, отображающих справку
	/// </summary>
	public class HelpFormFactory
	{
		public static XtraForm CreateHelpForm(Control control)
		{
			// A null control gives a null id, so the plain index opens with no anchor.
			string id = control?.GetType().Name;
			return HelpFormFactory.CreateHelpForm(id);
		}

		public static XtraForm CreateHelpForm(BaseForm form)
		{
			if (form == null)
			{
				throw new ArgumentNullException("form");
			}

			// Uses the caption when the form has no control.
			string id = form.control == null ? form.Caption : form.control.GetType().Name;
			return HelpFormFactory.CreateHelpForm(id);
		}

		public static XtraForm CreateHelpForm(string id)
		{
			string helpIndexFile = SELRABEX.Common.Helpers.ApplicationPaths.HelpIndexFile;
			if (string.IsNullOrWhiteSpace(helpIndexFile))
			{
				helpIndexFile = "http://www.help-portal.example/help/default.htm";
			}

			// For example, the id "MainView" appends "#cshid=MainView".
			if (!string.IsNullOrEmpty(id))
			{
				helpIndexFile += "#cshid=" + id;
			}

			var provider = new SimpleWebviewHostAddressProvider(helpIndexFile);

			WebviewHostParams param = new WebviewHostParams();
			param.HideScroll = false;
			param.Size = new Size(950, 800);
			param.IsResizable = true;
			param.AutoSize = false;

			return new WebviewHostForm(provider, param);
		}
	}
}
