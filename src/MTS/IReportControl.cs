/*
 * Base contract for report views: close the form and expose the owning Form.
 */
using System.Windows.Forms;

namespace MTS
{
    public interface IReportControl
    {
        void CloseForm();
        Form OwnerForm { get; }
    }
}
