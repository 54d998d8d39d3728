/*
 * Declares how settings are read from two config strings and written back as one string.
 */
namespace GUI.Charting.Indicators
{
    public interface IConfigurable
    {
        void Configure(string config, string series_config);

        string ToConfigurationString();
    }
}
