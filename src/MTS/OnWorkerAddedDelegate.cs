namespace MTS
{
    /// <summary>
    /// Делегат на уведомление о добавлении нового робота
    /// </summary>
    /// <param name="worker"> добавленный робот </param>
    public delegate void OnWorkerAddedDelegate(MTSWorker worker);

    /// <summary>
    /// Делегат на уведомление об удалений робота
    /// </summary>
    /// <param name="worker"> удаленный робот </param>
    public delegate void OnWorkerKilledDelegate(MTSWorker worker);
}
