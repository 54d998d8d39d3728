/*
 * Checks how ADMessages turns a message code and its parameters into text. A known code gives its
 * fixed text, and a parameter is appended after a comma. An unknown code gives a numbered
 * fallback, and a nested ClientMessageEntity among the parameters is rendered as its own text.
 */
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Common
{
	public class ADMessagesTests
	{
		public ADMessagesTests()
		{
			CommonSetup.Prepare();
		}

		[Theory]
		[InlineData(10000, null, "Ошибка аутентификации")]
		[InlineData(1, "сбой диска", "Неожиданная ошибка, сбой диска")]
		[InlineData(99999, "x", "Неизвестное сообщение №99999")]
		public void GivesTheTextForAServerMessageCode(int code, string parameter, string expected)
		{
			// A null parameter becomes a null list rather than a list holding null, so the
			// authentication case passes no parameter list at all.
			var parameters = parameter == null ? null : new List<object> { parameter };

			var message = ADMessages.Instance.GetMessage(code, parameters);

			Assert.StartsWith(expected, message.Text);
		}

		[Fact]
		public void NestedMessageEntitiesAreReplacedByTheirText()
		{
			var inner = new ClientMessageEntity { MessageId = Messages.FrontEndAuthenticationFailed, Objects = new List<object>() };

			var message = ADMessages.Instance.GetMessage(new ClientMessageEntity { MessageId = Messages.UnhandledException, Objects = new List<object> { inner } });

			Assert.Equal("Неожиданная ошибка, Ошибка аутентификации.", message.Text);
		}
	}
}
