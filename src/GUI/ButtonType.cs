/*
 * Button roles: delete, edit, new edit, market, or the default.
 */
namespace GUI
{
    public enum ButtonType
    {
        Delete,
        Edit,
        NewEdit,
        Market,
        Default
    }
}
