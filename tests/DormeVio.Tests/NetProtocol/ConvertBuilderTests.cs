using System;
using NetProtocol.Managers;
using Xunit;

namespace DormeVio.Tests.NetProtocol
{
	public class ConvertBuilderTests
	{
		public ConvertBuilderTests()
		{
			AdFile.EnsureBesideAssembly();
		}

		public class Quote
		{
			public int Id;
			public string Name;
			public double Price;
			public DateTime Time;
			public bool Active;
			public long Volume;
		}

		[Fact]
		public void WriteThenReadGivesTheSameEntity()
		{
			var builder = new ConvertBuilder<Quote>(useProtocolFile: false, protocolVersion: new Version(1, 0));
			var types = new[] { typeof(Quote) };
			var quote = new Quote { Id = 7, Name = "ABC", Price = 12.5, Time = new DateTime(2024, 1, 2, 3, 4, 5), Active = true, Volume = 1L << 40 };

			var size = builder.GetSizeOf(null, types)(quote, typeof(Quote));
			var bytes = new byte[size];
			var start = 0;
			builder.GetWrite(null, types)(quote, bytes, ref start, typeof(Quote));
			var position = 0;
			var read = builder.GetRead(null, types)(bytes, ref position);

			Assert.Equal(size, start);
			Assert.Equal(size, position);
			Assert.Equal(quote.Id, read.Id);
			Assert.Equal(quote.Name, read.Name);
			Assert.Equal(quote.Price, read.Price);
			Assert.Equal(quote.Time, read.Time);
			Assert.Equal(quote.Active, read.Active);
			Assert.Equal(quote.Volume, read.Volume);
		}
	}
}
