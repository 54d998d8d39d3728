using System.Linq;
using System.Net;
using Core;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// The start reads the settings the build ships: the default configuration, the language list
	/// and ConnectionInfo.cfg, whose every server is on this machine.
	/// </summary>
	public class SettingsTests
	{
		public SettingsTests()
		{
			CoreSetup.Prepare();
		}

		[Fact]
		public void AppConfigLoadsTheShippedDefaults()
		{
			Assert.True(AppConfig.Connection.PortRemappingTradeServer);
			Assert.True(AppConfig.Connection.PortRemappingInfoServer);
			Assert.True(AppConfig.Connection.PortRemappingArchServer);
			Assert.True(AppConfig.Common.IsVersionCorrect());
			Assert.Contains("ru-RU", AppConfig.Appearance.Cultures);
		}

		[Fact]
		public void ConnectionInfoPointsEveryServerAtThisMachine()
		{
			ConnectionInfo.Instance.Load();

			// one port for all zones: each zone's host is another spelling of 127.0.0.1 (see README, stubs/FrontEnd)
			var zones = new[] { FrontEndType.Web, FrontEndType.Trade, FrontEndType.Info, FrontEndType.Arch };
			var hosts = zones.Select(type => (string)ConnectionInfo.Instance.ConnectionIPs[type].Single()).ToArray();
			Assert.All(hosts, host => Assert.Equal(IPAddress.Loopback, IPAddress.Parse(host)));
			Assert.Equal(zones.Length, hosts.Distinct().Count());
			Assert.False(AppConfig.Connection.UseSSL);
			Assert.StartsWith("http://127.0.0.1:", ConnectionInfo.Instance.WebConnection);
			Assert.StartsWith("http://127.0.0.1:", ConnectionInfo.Instance.WebAdminConnection);
			Assert.StartsWith("ws://127.0.0.1:", ConnectionInfo.Instance.ChatMessageAddress);
			Assert.StartsWith("http://127.0.0.1:", AppConfig.Common.IdeaApiServer);
			Assert.Equal(WorkingCircuit.NORMAL, AppConfig.Connection.ActiveCircuit);
		}

		// A user's ConnectionInfo.cfg that can't be read leaves the servers of the default one.
		[Fact]
		public void ConnectionInfoKeepsTheDefaultServersWhenTheUsersFileIsBroken()
		{
			ConnectionInfo.Instance.Load();
			var user = System.IO.Path.Combine(ApplicationPaths.ElteRexDataFolder, "Config", "ConnectionInfo.cfg");
			var old = System.IO.File.ReadAllText(user);
			try
			{
				System.IO.File.WriteAllText(user, "<ConnectionInfo");
				ConnectionInfo.Instance.Load();
				Assert.Equal(IPAddress.Loopback, IPAddress.Parse((string)ConnectionInfo.Instance.ConnectionIPs[FrontEndType.Web].Single()));
			}
			finally
			{
				System.IO.File.WriteAllText(user, old);
			}
		}
	}
}
