using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Core;
using Core.Admin;
using Core.Managers;
using Core.Managers.ChatManager;
using FrontEnd;
using Newtonsoft.Json.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.DataStructures.Admin;
using SELRABEX.Common.Helpers;
using WebApi;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// One sign-in on the front end stand-in (stubs/FrontEnd) for the tests below, as an internal
	/// terminal with the administration part that collects ping statistics, and the web API stand-in
	/// (stubs/WebApi: ideas, administration), all on 127.0.0.1.
	/// </summary>
	public sealed class SignedInTerminal : IDisposable
	{
		public const string Login = "tester";
		private static readonly FieldInfo LocalKey = typeof(ApplicationInfo).GetField("_localKey", BindingFlags.NonPublic | BindingFlags.Static);
		private static readonly FieldInfo Controller = typeof(ApplicationInfo).GetField("ApiController", BindingFlags.NonPublic | BindingFlags.Static);
		private readonly FrontEndServer _server = new FrontEndServer(Login, "secret", 0);

		public SignedInTerminal()
		{
			CoreSetup.Prepare();
			_server.Start();
			AppConfig.Connection.DefaultTcpPort = (ushort)_server.Port;
			AppConfig.Connection.UseSSL = false;
			var hosts = new Dictionary<FrontEndType, string>
			{
				{ FrontEndType.Web, "127.0.0.1" }, { FrontEndType.Trade, "127.1" }, { FrontEndType.Info, "127.0.1" },
				{ FrontEndType.InfoDelayed, "127.0.1" }, { FrontEndType.Arch, "2130706433" },
			};
			foreach (var host in hosts)
				ConnectionInfo.Instance.ConnectionIPs[host.Key] = new List<ConnectionIP> { new ConnectionIP(host.Value) };
			var today = DateTime.Today.ToString("dd-MM-yyyy");
			var ideas = JArray.Parse(@"[
				{ id: 71, isin: 'RU0009029540', action: 'buy', date: '" + today + @" 10:00', price: 100, target_price: 110, url: '/article/71', status: 0 },
				{ id: 72, isin: 'RU0007661625', action: 'sell', date: '" + today + @" 11:00', price: 100, target_price: 90, url: '/article/72', status: 0 },
				{ id: 73, isin: 'RU0009024277', action: 'buy', date: '01-01-2020 10:00', status: 1, yield_date: '" + today + @"' },
				{ id: 74, isin: 'RU0009024277', action: 'buy', date: '01-01-2020 10:00', status: 1, yield_date: '01-02-2020' },
				{ id: 75, action: 'buy', date: '" + today + @" 12:00', status: 0 } ]");
			Web = new WebApiServer(ideas, new Dictionary<string, string> { { "client1", "Иванов Иван" } }, 0, 0);
			Web.Start();

			// The administration part is there (its assembly beside the program) and the terminal is
			// internal (Application.info's key).
			LocalKey.SetValue(null, ApplicationInfo.LocalBankKey);
			Controller.SetValue(null, new AdministrationController());
			new AdministrationController().Initialize("http://127.0.0.1:" + Web.Ports[0] + "/");
			AppConfig.Common.CollectStatistic = true;
			SignIn();
		}

		public WebApiServer Web { get; }

		public void Dispose()
		{
			LocalKey.SetValue(null, Guid.Empty);
			Controller.SetValue(null, null);
			AppConfig.Common.CollectStatistic = false;
			ADConnection.Instance.Disconnect();
			DormeVio.Tests.GUI.SignedInTerminal.AfterSignOut();
			_server.Dispose();
			Web.Dispose();
			LogFileManager.Instance.Stop();
		}

		public static bool WaitFor(Func<bool> condition, int ms = 20000)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > ms)
					return false;
				Thread.Sleep(50);
			}
			return true;
		}

		/// <summary>
		/// The sign-in as ADConnection runs it (see FrontEndTests).
		/// </summary>
		private static void SignIn()
		{
			var request = new AuthenticationRequestEntity
			{
				ClientIp = "unknown", Login = Login, Password = "secret", ClientVersion = "1.0", ProtocolVersion = ConnectionManager.Instance.GetProtocolVersion(),
				OsVersion = "10.0", OsType = OsType.Windows, CryptoType = CryptoType.Standard, CpuType = "x86", ClientType = ClientType.ElteRex, LocalTime = DateTime.Now,
				HomeDir = ApplicationPaths.Bin, FilesDir = ApplicationPaths.ElteRexDataFolder, UserName = Environment.UserName, DeviceModel = "test",
			};
			Assert.NotNull(ADConnection.Instance);
			ConnectionManager.Instance.Authorize(ConnectionInfo.Instance.ConnectionIPs[FrontEndType.Web], request, false);
			Assert.True(WaitFor(() => ConnectionManager.Instance.GetAuthorizedFrontEnd(FrontEndType.Trade) != null), "not authorized");
		}
	}

	/// <summary>
	/// The chat, the admin questions and the ping statistics of the signed-in terminal, and the ideas
	/// of the ideas API.
	/// </summary>
	[Xunit.Collection("Front end")]
	public class ChatIdeasAdminTests : IClassFixture<SignedInTerminal>
	{
		private const string Login = SignedInTerminal.Login;
		private readonly WebApiServer _web;

		public ChatIdeasAdminTests(SignedInTerminal terminal)
		{
			_web = terminal.Web;
		}

		private static bool WaitFor(Func<bool> condition, int ms = 20000) => SignedInTerminal.WaitFor(condition, ms);

		// Чат: the signed-in user is known to the chat, the common group has a tab, and a message
		// sent as the chat window sends it comes back into its group.
		[Fact]
		public void Chat_message_is_sent_and_comes_back_to_its_group()
		{
			var group = new ChatGroupUserKey(FrontEnd.Chat.CommonGroup, 0);
			Assert.True(WaitFor(() => ChatManager.Instance.MyInfo.NickName == Login && ChatManager.Instance.GetUserGroupKeys().Contains(group)), "no chat user or group");

			var text = "привет " + Guid.NewGuid().ToString("N");
			var my = ChatManager.Instance.MyInfo;
			Assert.True(ConnectionManager.Instance.SendPacket(new ChatMessageEntity { Text = text, IdSender = my.IdChatUser, SenderNickname = my.NickName, IdChatGroup = group.Group }, FrontEndType.ChatPlugin));

			Assert.True(WaitFor(() => ChatManager.Instance[group].Any(m => m.Text == text)), "message not back");
			var back = ChatManager.Instance[group].Single(m => m.Text == text);
			Assert.Equal(Login, back.SenderNickname);
			Assert.NotEqual(0, back.IdChatMessage);
		}

		// A robot's note to the chat (MTS.BrokerReportSender) reaches the user's own chat.
		[Fact]
		public void A_robots_chat_note_reaches_the_users_own_chat()
		{
			Assert.True(WaitFor(() => ChatManager.Instance.MyInfo.NickName == Login), "no chat user");
			var text = "Сигнал " + Guid.NewGuid().ToString("N");
			typeof(global::MTS.BrokerReportSender).GetMethod("SendMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new global::MTS.BrokerReportSender(), new object[] { text });

			var own = new ChatGroupUserKey(0, ChatManager.Instance.MyInfo.IdChatUser);
			Assert.True(WaitFor(() => ChatManager.Instance[own].Any(m => m.Text == text)), "note not in the own chat");
		}

		// The admin questions go out at the first sign-in of an internal terminal with the
		// administration part, and their answers set the phone-session and margin-call rights; a
		// failed question clears the right.
		[Fact]
		public void Admin_questions_at_sign_in_set_the_rights()
		{
			Assert.True(WaitFor(() => ApplicationInfo.IsPhoneSessioner && ApplicationInfo.IsAdminForMargincalls), "rights not set");

			_web.MarginCallRight = false;
			try
			{
				ApplicationInfo.AskForMarginCallRights();
				Assert.True(WaitFor(() => !ApplicationInfo.IsAdminForMargincalls), "right not cleared");
			}
			finally
			{
				_web.MarginCallRight = true;
			}
		}

		// Телефонная Сессия: the password asked for a client comes back as the password the manager
		// checks what the client tells against.
		[Fact]
		public void Phone_session_password_reply_is_the_password()
		{
			IAdminApiResultData reply = null;
			var ask = ApplicationInfo.CreatePhoneSessionCommand(AdminCommands.AskForPassword, new UriParameter { Name = "manager", Value = "client1" });
			Assert.True(ApplicationInfo.ProcessPhoneSessionCommand(ask, data => reply = data, null));
			Assert.True(WaitFor(() => reply != null), "no reply");
			var password = Assert.IsType<PhonePasswordDto>((object)reply.Data);
			Assert.Matches("^[0-9]{6}$", password.Password);
		}

		// Статистика: each connection's pings, minute by minute.
		[Fact]
		public void Statistics_show_each_connections_pings()
		{
			Assert.True(WaitFor(() => ConnectionManager.Instance[FrontEndType.Trade].PingStatistic.Count > 0, 30000), "no pings");
			var text = global::GUI.MainForm.PingStatisticsText();
			Assert.Contains(FrontEndType.Trade + " (", text);
			Assert.Contains(" pings, min ", text);
		}

		// Идеи и аналитика: the active ideas and those closed in the last days come from the ideas
		// API, as new ones, named by their instrument (found by its ISIN), and an idea's page is on the API's server.
		[Fact]
		public void Ideas_come_from_the_ideas_api()
		{
			AppConfig.Common.IdeaApiServer = "http://127.0.0.1:" + _web.Ports[1] + "/api/";
			var added = -1;
			Action<int> onAdded = count => added = count;
			InvestIdeaManager.Instance.IdeasAdded += onAdded;
			try
			{
				Assert.True(WaitFor(() => DataStorageShared.GetObjectByIsin("RU0009029540") != null), "no instrument by ISIN");
				InvestIdeaManager.Instance.Initialize().Wait(20000);

				Assert.Equal(new[] { 71, 72, 73 }, InvestIdeaManager.Instance.GetIdeas().Select(i => i.Id).OrderBy(i => i));
				Assert.True(added >= 0);
				var idea = InvestIdeaManager.Instance.GetIdeaById(71);
				Assert.Equal("http://127.0.0.1:" + _web.Ports[1] + "/article/71", idea.Url);
				Assert.Equal(10, idea.Profit, 6);
				Assert.Equal("SBER", idea.Ticker);
			}
			finally
			{
				InvestIdeaManager.Instance.IdeasAdded -= onAdded;
			}
		}

		// A new idea is in the list that the update's listeners read (as the ideas window does).
		[Fact]
		public void Ideas_update_listeners_read_the_new_ideas()
		{
			AppConfig.Common.IdeaApiServer = "http://127.0.0.1:" + _web.Ports[1] + "/api/";
			var seen = new List<int[]>();
			Action onUpdated = () => seen.Add(InvestIdeaManager.Instance.GetIdeas().Select(i => i.Id).ToArray());
			Action<int> onAdded = count => onUpdated();
			// an id not saved with the ideas of an earlier run
			var id = new Random().Next(1000, 1000000);
			var idea = JObject.Parse("{ id: " + id + ", isin: 'RU0009029540', action: 'buy', date: '" + DateTime.Today.ToString("dd-MM-yyyy") + " 13:00', status: 0 }");
			_web.Ideas.Add(idea);
			InvestIdeaManager.Instance.IdeasAdded += onAdded;
			InvestIdeaManager.Instance.IdeasUpdated += onUpdated;
			try
			{
				InvestIdeaManager.Instance.Initialize().Wait(20000);
				Assert.NotEmpty(seen);
				Assert.All(seen, ids => Assert.Contains(id, ids));
			}
			finally
			{
				InvestIdeaManager.Instance.IdeasAdded -= onAdded;
				InvestIdeaManager.Instance.IdeasUpdated -= onUpdated;
				_web.Ideas.Remove(idea);
			}
		}
	}
}
