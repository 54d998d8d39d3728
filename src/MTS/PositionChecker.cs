/*
 * Compares each real account position with the sum of its robots' positions. UpdatePositionState
 * groups robots that are real and not archived by security and sub-account, reads the account
 * position once per group and attaches each robot's current position. It then replaces
 * PositionCheckerItems with the new list.
 */
namespace MTS
{
    using Core;
    using Core.Classes;
    using Core.Managers;
    using SELRABEX.Common.DataStructures;
    using System.Collections.Generic;
    using System.Linq;
    using TA.Script;

    public class PositionChecker
    {
        private IPositionDataAccess positionDataAccess;

        private IMTSManager mtsManager;

        /// <summary>
        /// Either dependency may be omitted; a new PositionDataAccess and the shared MTSManager
        /// instance are used in its place.
        /// </summary>
        public PositionChecker(IPositionDataAccess positionDataAccess = null, IMTSManager mtsManager = null)
        {
            this.positionDataAccess = positionDataAccess;
            if (positionDataAccess == null)
            {
                this.positionDataAccess = new PositionDataAccess();
            }

            this.mtsManager = mtsManager;
            if (mtsManager == null)
            {
                this.mtsManager = MTSManager.Instance;
            }
        }

        public List<PositionCheckerItem> Items { get; set; }

        public List<PositionCheckerItem> PositionCheckerItems { get; internal set; }

        public void UpdatePositionState()
        {
            List<MTSWorker> robots = this.mtsManager.GetMTSList(null);
            List<PositionCheckerItem> items = new List<PositionCheckerItem>();
            foreach (MTSWorker robot in robots)
            {
                // Robots that are not real, and archived robots, are left out of the check.
                if (robot.IsReal == false || robot.IsArchive) continue;

                // Later robots on the same security and sub-account join the existing item, so the
                // account position is queried only for the first one.
                var item = items.FirstOrDefault(pci => pci.Ticker.Id == robot.TradingSecurity.IdFI && pci.SubAccount.Id == robot.IdSubAccount);

                var robotInfo = new RobotInfo(robot.MTSID, robot.StrategyName, robot.CurrentPosition);

                if (item != null)
                {
                    item.AddRobot(robotInfo);
                    continue;
                }

                PositionCheckerItem pc = new PositionCheckerItem(
                    new BaseDto(robot.IdSubAccount, robot.AccountWithMode),
                    new BaseDto(robot.TradingSecurity.IdFI, robot.TradingSecurity.SymbolObject),
                    (int)this.positionDataAccess.GetPosition(
                        robot.TradingSecurity.IdFI,
                        robot.IdSubAccount).Position);
                pc.AddRobot(robotInfo);
                items.Add(pc);
            }

            // The property is replaced rather than appended to, so robots that no longer qualify
            // drop out on the next update.
            this.PositionCheckerItems = items;
        }
    }
}
