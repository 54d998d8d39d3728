/*
 * Picks how a table column is matched: by name, field name, or caption.
 */
namespace GUI
{
    public enum DataTableFields
    {
        ByName,
        ByFieldName,
        ByCaption
    }
}
