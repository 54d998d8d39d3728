/*
 * Supplies a host address asynchronously; callers await the string result.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace GUI.Views.Forms
{
	public interface IWebviewHostAddressProvider
	{
		Task<string> GetAddress();
	}
}
