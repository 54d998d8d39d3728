/*
 * Exposes a fixed table count of 118 as a read-only property.
 */
namespace SELRABEX.Common.Helpers
{
    public static class TablesProperties
    {
        public static int TablesCount
        {
            get { return 118; }
        }
    }
}
