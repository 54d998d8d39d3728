namespace MTS
{
    /// <summary>
    /// Делегат обновления визуализации
    /// </summary>
    /// <param name="worker"></param>
    public delegate void RefreshDelegate(MTSWorker worker);
}
