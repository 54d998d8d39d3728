namespace GUI
{
    /// <summary>
    /// Operations list fixed to repo deals.
    /// </summary>
    public class OperationsControlRepo : OperationsControl
    {
        public OperationsControlRepo(BaseForm parent) : base(parent)
        {
            Type = FormType.OperationsRepo;
            GlobalFilter = OrderGlobalFilterType.Repo;
        }
    }
}
