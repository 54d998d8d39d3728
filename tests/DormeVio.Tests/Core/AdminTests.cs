/*
 * Checks admin web API commands. A phone-session command builds its URL from the base address
 * given to AdminWebApiController, the ps route, the command name and its parameters as a query
 * string. A JSON reply is then parsed into the DTO type that belongs to the command.
 */
using System;
using Core.Admin;
using SELRABEX.Common.DataStructures.Admin;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// Admin web API commands: the URL a command calls and the reply type its answer is read into.
	/// </summary>
	public class AdminTests
	{
		public AdminTests()
		{
			new AdminWebApiController(() => "manager").Initialize("http://127.0.0.1:8081/");
		}

		[Fact]
		public void PhoneSessionCommandCallsControllerActionWithParameters()
		{
			var command = AdminCommand.CreateCommand("manager", AdminCommand.PhoneSession, AdminCommands.TurnOnClientSession,
				new UriParameter { Name = "manager", Value = "client1" }, new UriParameter { Name = "code", Value = "7" });

			// Parameters appear in the query in the order they were passed, so manager=client1
			// comes before code=7.
			Assert.Equal(new Uri("http://127.0.0.1:8081/ps/TurnOnClientSession?manager=client1&code=7"), command.GetUri());
		}

		[Theory]
		[InlineData(AdminCommands.GetManagersNames, "{\"Code\":0,\"Managers\":[]}", typeof(PhoneSessionManagersDto))]
		[InlineData(AdminCommands.CreateClientAccessPassword, "{\"Password\":\"123\"}", typeof(PhonePasswordDto))]
		[InlineData(AdminCommands.GetSessionState, "{\"Code\":0,\"Client\":\"c1\"}", typeof(PhoneSessionResultDto))]
		public void PhoneSessionReplyIsReadAsTheCommandsResult(AdminCommands commandType, string json, Type expected)
		{
			var command = AdminCommand.CreateCommand("manager", AdminCommand.PhoneSession, commandType);

			IAdminApiResultData data = new PhoneSessionData(command, json);

			Assert.IsType(expected, (object)data.Data);
			// Is matches only the command's own type. In matches when any of the listed types is
			// the command's type.
			Assert.True(data.Is(commandType));
			Assert.True(data.In(AdminCommands.SearchUser, commandType));
			Assert.False(data.Is(AdminCommands.SearchUser));
		}
	}
}
