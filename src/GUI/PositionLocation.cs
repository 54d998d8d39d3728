namespace GUI
{
    using Core.Managers;

    /// <summary>
    /// Which index of PositionManager.SubAccountPositions a position list reads: Portfolio is the
    /// one by object (every section's position of an instrument).
    /// </summary>
    public enum PositionLocation
    {
        Portfolio = (int)PositionManager.SubAccountPositionsIndexNumber.IdObject
    }
}
