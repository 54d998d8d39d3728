using System.Linq;
using Core;

namespace GUI
{
    /// <summary>
    /// The sub-account a grouped window's group stands for.
    /// </summary>
    public static class GroupSubAccountSelector
    {
        /// <summary>
        /// By sub-account the group is the sub-account; by account it is the account's first
        /// sub-account; without grouping there is none (0).
        /// </summary>
        public static int GetSubAccount(GridGroupType grouping, int group)
        {
            switch (grouping)
            {
                case GridGroupType.SubAccount:
                    return group;
                case GridGroupType.Account:
                    lock (DataStorageShared.SubAccountRazdels.Locker)
                        return DataStorageShared.SubAccountRazdels.Values.Where(r => r.IdAccount == group).Select(r => r.IdSubAccount).FirstOrDefault();
                default:
                    return 0;
            }
        }
    }
}
