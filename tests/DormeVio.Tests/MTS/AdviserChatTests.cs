using System;
using System.Linq;
using Core;
using Core.Managers.ChatManager;
using MTS;
using TA.Script;
using Xunit;
using SignedInTerminal = DormeVio.Tests.Core.SignedInTerminal;

namespace DormeVio.Tests.MTS
{
    /// <summary>
    /// An adviser with Отправлять сигнал в чат, working on the front end stand-in's SBER for the
    /// signed-in user's sub-account (its lot and price step come when it is added).
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class AdviserChatTests : IClassFixture<SignedInTerminal>
    {
        // Its first signal is recommended with the signal's comment, which comes to the user's own
        // chat.
        [Fact]
        public void Adviser_signal_note_comes_to_the_chat()
        {
            MTSWorker template;
            using (var jobs = new StrategyJobsTests())
                template = jobs.RunTest();
            Assert.True(SignedInTerminal.WaitFor(() => DataStorageShared.GetIdFI("SBER", "Shares") != DataStorageShared.DefaultIdFi
                && DataStorageShared.SubAccountRazdels.Values.Any() && ChatManager.Instance.MyInfo.IdChatUser != 0), "not signed in");
            var sber = DataStorageShared.GetIdFI("SBER", "Shares");
            var robot = new MTSWorkerAdviser(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, template)
            {
                NotifyChat = true, MaxLong = 10, IdSubAccount = DataStorageShared.SubAccountRazdels.Values.First().IdSubAccount, TradingSecurity = new AdsSecurity { IdFI = sber },
            };
            MTSManager.Instance.AddWorker(robot);
            robot.StateOfWork = WorkingStates.RobotStarted;
            Assert.True(SignedInTerminal.WaitFor(() => DataStorageShared.FinInfoExt.ContainsKey(sber)), "no lot and price step");

            robot.ProcessSignal(DateTime.Now, 250, AvailableActions.BuyLong, 10);

            var own = new ChatGroupUserKey(0, ChatManager.Instance.MyInfo.IdChatUser);
            Assert.True(SignedInTerminal.WaitFor(() => ChatManager.Instance[own].Any(m => m.Text.Contains("Открытие длинной позиции"))), "no note: " + string.Join(" | ", ChatManager.Instance[own].Select(m => m.Text)));
            MTSManager.Instance.KillWorker(robot);
        }
    }
}
