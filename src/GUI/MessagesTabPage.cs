namespace GUI
{
    /// <summary>
    /// Идентификаторы страниц в обоих Tabs формы сообщений.
    /// </summary>
    public enum MessagesTabPage
    {
        /// <summary>
        /// Undefined is -1 so it never matches a real page index, which starts at 0.
        /// </summary>
        Undefined = -1,

        PersonalMessages = 0,
        SystemMessages = 1,
        RobotMessages = 2,
        OrderStateMessages = 3
    }
}
