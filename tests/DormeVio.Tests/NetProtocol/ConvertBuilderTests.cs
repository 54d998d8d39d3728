/*
 * Tests for the delegates that ConvertBuilder<object> builds over plain classes, plus the IL field
 * writer and BaseOperators.FixString. Each test makes its own builder and asks it for one delegate
 * at a time, passing the list of classes involved. The round-trip tests follow one order:
 * GetSizeOf sizes the buffer exactly, GetWrite advances start, and GetRead advances position, so
 * both counters must end at that size. The constructor runs before every test because xUnit makes
 * a new instance for each one.
 */
using System;
using System.IO;
using System.Text;
using NetProtocol.Managers;
using Xunit;

namespace DormeVio.Tests.NetProtocol
{
	public class ConvertBuilderTests
	{
		public ConvertBuilderTests()
		{
			// The ad.xml file has to exist before the first builder in the run is made.
			AdFile.EnsureBesideAssembly();
		}

		public class Leg
		{
			public int Side;
			public string Account;
		}

		public class Quote
		{
			public int Id;
			public string Name;
			public double Price;
			public DateTime Time;
			public bool Active;
			public long Volume;
			public Leg Leg;
			public int[] Levels;
		}

		/// <summary>
		/// Quote holds a Leg, so both classes go to every builder call that handles a Quote.
		/// </summary>
		private static readonly Type[] Types = { typeof(Quote), typeof(Leg) };

		private static ConvertBuilder<object> NewBuilder()
		{
			// No protocol file is read here; the FillDirect test below passes its own file through
			// protocolPath instead.
			return new ConvertBuilder<object>(useProtocolFile: false, protocolVersion: new Version(1, 0));
		}

		/// <summary>
		/// The first quote sets every field, with a non-ASCII account and a 2^40 volume. The second
		/// has null references and minimum values. The third has maximum values, an empty string
		/// and an empty array, and leaves Leg, Active and Volume at their defaults.
		/// </summary>
		public static TheoryData<Quote> Quotes => new TheoryData<Quote>
		{
			new Quote { Id = 7, Name = "ABC", Price = 12.5, Time = new DateTime(2024, 1, 2, 3, 4, 5), Active = true, Volume = 1L << 40,
				Leg = new Leg { Side = 2, Account = "Счёт 1" }, Levels = new[] { 1, -2, 3 } },
			new Quote { Id = -1, Name = null, Price = -0.25, Time = DateTime.MinValue, Active = false, Volume = long.MinValue,
				Leg = null, Levels = null },
			new Quote { Id = int.MaxValue, Name = "", Price = double.MaxValue, Time = DateTime.MaxValue, Levels = new int[0] },
		};

		[Theory]
		[MemberData(nameof(Quotes))]
		public void WriteThenReadGivesTheSameEntity(Quote quote)
		{
			var builder = NewBuilder();

			// The size is taken from this very entity, so the buffer has no spare bytes.
			var size = builder.GetSizeOf(null, Types)(quote, typeof(Quote));
			var bytes = new byte[size];
			var start = 0;
			builder.GetWrite(null, Types)(quote, bytes, ref start, typeof(Quote));
			var position = 0;
			var read = (Quote)builder.GetRead(null, Types)(bytes, ref position);

			// Equality on both counters shows that writing and reading each cover exactly the
			// counted bytes.
			Assert.Equal(size, start);
			Assert.Equal(size, position);
			Assert.Equal(quote.Id, read.Id);
			Assert.Equal(quote.Name, read.Name);
			Assert.Equal(quote.Price, read.Price);
			Assert.Equal(quote.Time, read.Time);
			Assert.Equal(quote.Active, read.Active);
			Assert.Equal(quote.Volume, read.Volume);
			// The ?. lets a null Leg compare as null against null.
			Assert.Equal(quote.Leg?.Side, read.Leg?.Side);
			Assert.Equal(quote.Leg?.Account, read.Leg?.Account);
			Assert.Equal(quote.Levels, read.Levels);
		}

		public class Tick
		{
			public float Bid;
			public int Size;
		}

		/// <summary>
		/// If the float were read with the wrong width, Size would be read from the wrong offset
		/// and come out wrong.
		/// </summary>
		[Fact]
		public void WriteThenReadKeepsAFloatAndTheFieldAfterIt()
		{
			var builder = NewBuilder();
			var types = new[] { typeof(Tick) };
			var tick = new Tick { Bid = 101.25f, Size = 300 };

			var bytes = new byte[builder.GetSizeOf(null, types)(tick, typeof(Tick))];
			var start = 0;
			builder.GetWrite(null, types)(tick, bytes, ref start, typeof(Tick));
			var position = 0;
			var read = (Tick)builder.GetRead(null, types)(bytes, ref position);

			Assert.Equal(start, position);
			Assert.Equal(tick.Bid, read.Bid);
			Assert.Equal(tick.Size, read.Size);
		}

		/// <summary>
		/// Ten longs take 80 bytes, and the float and int take 4 each, so one Row is 88 bytes.
		/// </summary>
		public class Row
		{
			public long A, B, C, D, E, F, G, H, I, J;
			public float Bid;
			public int Size;
		}

		[Fact]
		public void IlWriterWritesTheFieldsAndMovesStartPastThem()
		{
			var write = global::NetProtocol.Il.Managers.Compiler.GetWriter<Row>();
			var bytes = new byte[90];
			var start = 1;

			// The write starts at offset 1, so A lands at 1, J at 1 + 9*8 = 73, Bid at 81 and Size
			// at 85. The end is 1 + 88 = 89, which fits in the 90-byte buffer.
			Assert.True(write(new Row { A = 1L << 40, J = -5, Bid = 101.25f, Size = 300 }, bytes, ref start));
			Assert.Equal(89, start);
			// BitConverter reads in the machine's byte order.
			Assert.Equal(1L << 40, BitConverter.ToInt64(bytes, 1));
			Assert.Equal(-5, BitConverter.ToInt64(bytes, 73));
			Assert.Equal(101.25f, BitConverter.ToSingle(bytes, 81));
			Assert.Equal(300, BitConverter.ToInt32(bytes, 85));
			// Starting at 3 needs room up to 91, which is past the 90 bytes, so the write returns
			// false and start is left unchanged.
			start = 3;
			Assert.False(write(new Row(), bytes, ref start));
			Assert.Equal(3, start);
		}

		public class Tags
		{
			public string[] Names;
		}

		[Fact]
		public void WriteThenReadTakesANullStringInAnArrayAsEmpty()
		{
			var builder = NewBuilder();
			var types = new[] { typeof(Tags) };
			var tags = new Tags { Names = new[] { "a", null } };

			var bytes = new byte[builder.GetSizeOf(null, types)(tags, typeof(Tags))];
			var start = 0;
			builder.GetWrite(null, types)(tags, bytes, ref start, typeof(Tags));
			var position = 0;
			var read = (Tags)builder.GetRead(null, types)(bytes, ref position);

			Assert.Equal(start, position);
			// The null element is read back as "" rather than null.
			Assert.Equal(new[] { "a", "" }, read.Names);
		}

		public class MaskedLeg
		{
			public string Account;
			public int Side;
			/// <summary>
			/// Bit 1 of Mask0 marks Account and bit 2 marks Side, in the order the protocol file
			/// below lists the two fields.
			/// </summary>
			protected int Mask0;
			public bool AccountMask => (Mask0 & 1) != 0;
			public bool SideMask => (Mask0 & 2) != 0;
		}

		public class MaskedLegHolder
		{
			public MaskedLeg Leg;
		}

		[Fact]
		public void FillDirectFillsANestedMessageThatKeepsItsMaskOnTheEntity()
		{
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			// MaskedLeg is declared as a messageWithMask, which is the case this test covers.
			File.WriteAllText(path, "<specification version=\"1.0\" maxversion=\"1.0\"><messages>"
				+ "<message name=\"MaskedLegHolder\"><field name=\"Leg\" type=\"/messages/MaskedLeg\"/></message>"
				+ "<messageWithMask name=\"MaskedLeg\"><field name=\"Account\" type=\"string\"/><field name=\"Side\" type=\"Int32\"/></messageWithMask>"
				+ "</messages><enums><enum name=\"EntityType\"/><enum name=\"Messages\"/></enums></specification>");
			var holder = new MaskedLegHolder();

			try
			{
				new ConvertBuilder<object>(protocolPath: path, protocolVersion: new Version(1, 0))
					.GetFillDirect(null, new[] { typeof(MaskedLegHolder) })(holder, typeof(MaskedLegHolder));
			}
			finally
			{
				// The file is deleted only after the fill delegate has run, and it is deleted even
				// if the builder throws.
				File.Delete(path);
			}

			// FillDirect is expected to create the nested Leg, set both mask bits, give Account a
			// value and set Side to 1.
			Assert.True(holder.Leg.AccountMask && holder.Leg.SideMask);
			Assert.NotNull(holder.Leg.Account);
			Assert.Equal(1, holder.Leg.Side);
		}

		[Fact]
		public void CopyMakesEqualAndEqualsSeesAChange()
		{
			var builder = NewBuilder();
			var source = new Quote { Id = 3, Name = "X", Price = 1.5, Volume = 10, Leg = new Leg { Side = 1, Account = "A" }, Levels = new[] { 4 } };
			var target = new Quote();

			// The arguments are target first, then source.
			builder.GetCopy(null, Types)(target, source, typeof(Quote));
			var equals = builder.GetEquals(null, Types);

			Assert.True(equals(target, source, typeof(Quote)));
			// Changing one double is enough to make the two quotes unequal.
			target.Price = 2.5;
			Assert.False(equals(target, source, typeof(Quote)));
		}

		public class Cell
		{
			/// <summary>
			/// Because Value is typed as object, Equals has to compare whatever value it holds.
			/// </summary>
			public object Value;
		}

		[Fact]
		public void EqualsComparesVariantBytesAndTimesByContent()
		{
			var equals = NewBuilder().GetEquals(null, new[] { typeof(Cell) });

			// These are two separate arrays with equal bytes, so they pass only if arrays are
			// compared by content.
			Assert.True(equals(new Cell { Value = new byte[] { 1, 2 } }, new Cell { Value = new byte[] { 1, 2 } }, typeof(Cell)));
			Assert.False(equals(new Cell { Value = new byte[] { 1, 2 } }, new Cell { Value = new byte[] { 1, 3 } }, typeof(Cell)));
			// The two times differ by one millisecond, so Equals has to keep milliseconds.
			Assert.False(equals(new Cell { Value = new DateTime(2024, 1, 2, 3, 4, 5, 6) }, new Cell { Value = new DateTime(2024, 1, 2, 3, 4, 5, 7) }, typeof(Cell)));
		}

		[Fact]
		public void FixStringKeepsAsManyThreeByteCharactersAsFit()
		{
			// In UTF-8 each € is three bytes. With a limit of 10, three of them take 9 bytes and a
			// fourth would take 12. Both a 10-character and a 4-character input are cut to three.
			Assert.Equal("€€€", global::NetProtocol.Converting.BaseOperators.FixString(new string('€', 10), 10));
			Assert.Equal("€€€", global::NetProtocol.Converting.BaseOperators.FixString(new string('€', 4), 10));
		}

		[Fact]
		public void ToStringNamesTheValues()
		{
			var text = new StringBuilder();
			// Only Id and Name are set. The test checks that their values appear, not the exact
			// format.
			NewBuilder().GetToString(null, Types)(text, new Quote { Id = 42, Name = "Bond" }, typeof(Quote));

			Assert.Contains("42", text.ToString());
			Assert.Contains("Bond", text.ToString());
		}
	}
}
