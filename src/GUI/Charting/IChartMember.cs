namespace GUI.Charting
{
    /// <summary>
    /// Элемент графика, принимающий значения свойств
    /// </summary>
    public interface IChartMember
    {
        /// <summary>
        /// Applies one property definition, with invalidate chosen by the caller on each call.
        /// </summary>
        void SetProperty(AcPropertyDefinition property, bool invalidate);
    }
}
