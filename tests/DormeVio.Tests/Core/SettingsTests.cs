using System.Linq;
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

			foreach (var type in new[] { FrontEndType.Web, FrontEndType.Trade, FrontEndType.Info, FrontEndType.InfoDelayed, FrontEndType.Arch })
				Assert.Equal(new[] { "127.0.0.1" }, ConnectionInfo.Instance.ConnectionIPs[type].Select(ip => (string)ip).ToArray());
			Assert.StartsWith("http://127.0.0.1:", ConnectionInfo.Instance.WebConnection);
			Assert.StartsWith("http://127.0.0.1:", ConnectionInfo.Instance.WebAdminConnection);
			Assert.Equal(WorkingCircuit.NORMAL, AppConfig.Connection.ActiveCircuit);
		}
	}
}
