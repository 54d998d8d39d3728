/*
 * Signature for handlers told that a form's main security changed to idfi.
 */
namespace GUI
{
    public delegate void MainSecurityChangedHandler(BaseForm form, int idfi);
};
