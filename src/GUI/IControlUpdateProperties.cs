/*
 * Maps a data table column to the name of a property.
 */
namespace GUI
{
    using System.Data;

    public interface IControlUpdateProperties
    {
        string GetPropertyName(DataColumn column);
    }
}
