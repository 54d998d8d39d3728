namespace GUI
{
    /// <summary>
    /// Делегат, обрабатывающий событие "Страница сменнена".
    /// </summary>
    /// <param name="page"></param>
    public delegate void PageCahngedHandler(PageInfo page);
}
