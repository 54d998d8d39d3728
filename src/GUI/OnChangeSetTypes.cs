namespace GUI
{
    /// <summary>
    /// The data changes handed to an OnDataUpdateEvent handler.
    /// </summary>
    public class DataChangeSet
    {
    }

    /// <summary>
    /// The tab handed to a TabActionHandler.
    /// </summary>
    public class ADTab
    {
    }
}
