/*
 * Checks that Copy makes a ClientTransferOrderEntity equal to its source by
 * IsEqualsWithoutVersion. It also checks that PackManager.Equals sees a later change to a single
 * field.
 */
using NetProtocol.Managers;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Common
{
	public class PackManagerTests
	{
		public PackManagerTests()
		{
			CommonSetup.Prepare();
		}

		[Fact]
		public void CopyMakesAnEqualEntityAndAChangedFieldMakesItDiffer()
		{
			var source = new ClientTransferOrderEntity { IdAccount = 3, Operation = Operation.Updated };
			var copy = new ClientTransferOrderEntity();
			Assert.False(source.IsEqualsWithoutVersion(copy));

			copy.Copy(source);

			Assert.Equal(3, copy.IdAccount);
			Assert.True(source.IsEqualsWithoutVersion(copy));
			copy.IdAccount = 4;
			Assert.False(PackManager.Instance.Equals(source, copy));
		}
	}
}
