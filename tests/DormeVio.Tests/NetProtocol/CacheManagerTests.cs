/*
 * Checks CacheManager's pooling. New hands back a freed item once and then creates fresh ones.
 * Free ignores instances of derived types and anything beyond the size given to the constructor.
 */
using NetProtocol.Managers;
using Xunit;

namespace DormeVio.Tests.NetProtocol
{
	public class CacheManagerTests
	{
		public class Item
		{
		}

		public class DerivedItem : Item
		{
		}

		[Fact]
		public void NewGivesBackAFreedItem()
		{
			var cache = new CacheManager<Item>(10);
			var item = cache.New();

			cache.Free(item, false);

			Assert.Same(item, cache.New());
			Assert.NotSame(item, cache.New());
		}

		[Fact]
		public void FreeKeepsNeitherDerivedItemsNorMoreThanTheSize()
		{
			var cache = new CacheManager<Item>(1);
			var derived = new DerivedItem();
			var first = new Item();
			var second = new Item();

			cache.Free(derived, false);
			cache.Free(first, false);
			cache.Free(second, false);

			// With size 1, first was kept, the derived item was refused and second was dropped.
			Assert.Same(first, cache.New());
			var fresh = cache.New();
			Assert.NotSame(second, fresh);
			Assert.IsType<Item>(fresh);
		}
	}
}
