/*
 * Raised with the form whose name was changed.
 */
namespace GUI
{
    public delegate void FormRenamedEvent(BaseForm form);
}
