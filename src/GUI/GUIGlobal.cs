/*
 * Exposes the shared Config singleton to GUI code through one static property.
 */
namespace GUI
{
    public static class GUIGlobal
    {
        public static Config Config { get { return Config.Instance; } }
    }
}
