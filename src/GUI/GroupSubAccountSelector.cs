namespace GUI
{
    using System.Linq;
    using Core;

    /// <summary>
    /// The sub-account a grouped window's group stands for: the group itself when grouping by
    /// sub-account, the account's first sub-account when grouping by account, -1 otherwise.
    /// </summary>
    public static class GroupSubAccountSelector
    {
        public static int GetSubAccount(GridGroupType grouping, int group)
        {
            switch (grouping)
            {
                case GridGroupType.SubAccount:
                    return group;
                case GridGroupType.Account:
                    var razdel = DataStorageShared.SubAccountRazdels.Values.FirstOrDefault(r => r.IdAccount == group);
                    return razdel == null ? -1 : razdel.IdSubAccount;
                default:
                    return -1;
            }
        }
    }
}
