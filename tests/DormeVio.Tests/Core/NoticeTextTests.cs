using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// The notices the core raises with a text of their own (a front end's message wrapped per
	/// server, a plain text, a strategy test's error) show that text.
	/// </summary>
	public class NoticeTextTests
	{
		public NoticeTextTests()
		{
			CoreSetup.Prepare();
		}

		[Theory]
		[InlineData(Messages.WebMessage)]
		[InlineData(Messages.TradeMessage)]
		[InlineData(Messages.InfoMessage)]
		[InlineData(Messages.ArchMessage)]
		public void FrontEndNotice_ShowsTheTextItCarries(Messages wrapper)
		{
			var plain = new ClientMessageEntity(Messages.PlainText, new object[] { "Торги приостановлены" });

			var message = ADMessages.Instance.GetMessage(new ClientMessageEntity(wrapper, new object[] { plain }));

			Assert.Equal("Торги приостановлены.", message.Text);
		}

		[Fact]
		public void StrategyTestError_ShowsItsText()
		{
			var message = ADMessages.Instance.GetMessage(new ClientMessageEntity(Messages.CommonError, "Ошибка при тестировании стратегии"));

			Assert.Equal("Ошибка при тестировании стратегии", message.Text);
		}
	}
}
