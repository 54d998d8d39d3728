using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Core;
using Core.Managers.ChatManager;
using MTS;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;
using BaseForm = global::GUI.BaseForm;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The messaging and robots screens show what their managers hold, and the stop rule editor
    /// hands on the rule its fields describe.
    /// </summary>
    public class MessagingRobotsScreensTests
    {
        // The chat window shows the messages of its chat, oldest first.
        [Fact]
        public void Chat_shows_the_messages_of_its_chat()
        {
            ChatManager.Instance.OnChatMessages(new IADSerializable[]
            {
                new ChatMessageEntity { IdChatMessage = 92002, IdChatGroup = 920, IdSender = 7, SenderNickname = "b", Text = "second", DtChatMessage = new DateTime(2026, 1, 2), Operation = Operation.Insert },
                new ChatMessageEntity { IdChatMessage = 92001, IdChatGroup = 920, IdSender = 8, SenderNickname = "a", Text = "first", DtChatMessage = new DateTime(2026, 1, 1), Operation = Operation.Insert },
            });

            var chat = new global::GUI.ChatControl(new BaseForm());
            // other chats (a signed-in test's) may come first: this chat's tab is chosen
            var tabs = chat.Controls.OfType<DevExpress.XtraTab.XtraTabControl>().Single();
            tabs.SelectedTabPage = tabs.TabPages.Cast<DevExpress.XtraTab.XtraTabPage>().Single(p => p.Tag.Equals(new ChatGroupUserKey(920, 0)));

            var rows = ((DataTable)chat.GridControl.DataSource).Rows.Cast<DataRow>().ToList();
            Assert.Equal(new[] { "first", "second" }, rows.Select(r => (string)r["Text"]));
            Assert.Equal("a", rows[0]["SenderNickname"]);
        }

        // The messages window shows the robots' messages on their page, newest on top.
        [Fact]
        public void Messages_show_the_robots_messages()
        {
            var robots = (IRobotsMessagesSubscriber)RobotsNotifications.Instance;
            robots.MessageAdded(new RobotMessageEntity(93001) { Text = "started", Category = RobotMessageCategory.Action, DtPersonalMessage = new DateTime(2026, 1, 1) });
            robots.MessageAdded(new RobotMessageEntity(93002) { Text = "order sent", Category = RobotMessageCategory.Trading, DtPersonalMessage = new DateTime(2026, 1, 2) });

            var messages = new global::GUI.MessagesControl(new BaseForm());

            var rows = ((DataTable)messages.gridControlRobotMessages.DataSource).Rows.Cast<DataRow>()
                .Where(r => (int)r["Id"] >= 93001 && (int)r["Id"] <= 93002).ToList();
            Assert.Equal(new[] { "order sent", "started" }, rows.Select(r => (string)r["Message"]));

            robots.MessageClear(new List<int> { 93001 });
            messages.UpdateData();
            Assert.DoesNotContain(((DataTable)messages.gridControlRobotMessages.DataSource).Rows.Cast<DataRow>(), r => (int)r["Id"] == 93001);
        }

        // The drawdown editor hands on the rule it was given, time window included, and a rule
        // of another kind leaves it unchanged.
        [Fact]
        public void Drawdown_rule_editor_gives_back_the_rule_it_shows()
        {
            var editor = new global::GUI.MAT.StopRuleControls.MaxDrawDownRuleControl();
            editor.SetRule(new MaxDrawDownRule(1500, false, true, TimeSpan.FromHours(10), TimeSpan.FromHours(18)));
            editor.SetRule(new LossTradesSequenceRule(3, true));

            var rule = Assert.IsType<MaxDrawDownRule>(editor.GetRule());
            Assert.Equal(1500, rule.MaxDrawDown);
            Assert.False(rule.ClosePosition);
            Assert.True(rule.UseTime);
            Assert.Equal(TimeSpan.FromHours(10), rule.TimeFrom);
            Assert.Equal(TimeSpan.FromHours(18), rule.TimeTo);
        }
    }
}
