/*
 * Compiles a user indicator script through ScriptCompiler.DoBuild, runs the result on three bars,
 * and checks the source hash and the errors for refused scripts. It also covers how function
 * parameters serialize and how decimal values are parsed. The constructor sets
 * ScriptsManager.Instance up with an instrument lookup that knows no instruments. Each build
 * records its temporary assembly path, and Dispose deletes those paths after the test.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.TA
{
	/// <summary>
	/// A user indicator script goes through ScriptCompiler (the generated wrapper compiled by
	/// CodeDom, under Mono by mcs) and the instance it gives is run on bars.
	/// </summary>
	public class ScriptCompilerTests : IDisposable
	{
		/// <summary>
		/// This holds every temporary path handed to a build, including builds that failed.
		/// </summary>
		private readonly List<string> _built = new List<string>();

		/// <summary>
		/// The script has one price input and one line series A, set to twice the input on each
		/// bar.
		/// </summary>
		private const string Doubled =
			"function Initialize()\n" +
			"{\n" +
			"\tIndicatorName = \"Doubled\";\n" +
			"\tAddInput(\"Input\", Inputs.Price);\n" +
			"\tAddSeries(\"A\", DrawAs.Line, Color.Red);\n" +
			"}\n" +
			"\n" +
			"function Evaluate()\n" +
			"{\n" +
			"\tA = Input[0] * 2;\n" +
			"}\n";

		private sealed class IndicatorScript : TorlafenScript
		{
			public IndicatorScript(string source)
			{
				CodeType = ScriptedCodeType.Indicator;
				Source = source;
				// A Guid in the name gives each script its own assembly file, so builds never
				// share a path.
				TemporaryPath = Path.Combine(Path.GetTempPath(), "ta-test-" + Guid.NewGuid().ToString("N") + ".tmp");
			}

			public override string GetClassName()
			{
				// This is the same name the script sets as IndicatorName.
				return ScriptCompiler.GetUserIndicatorQualifiedName("Doubled");
			}
		}

		/// <summary>
		/// The instrument lookup AddInput asks for: no instruments.
		/// </summary>
		private sealed class NoInstruments : IDataStorageAccess
		{
			public string GetSecurityCodeByIdfi(int idfi) { return string.Empty; }
			public int GetIdfiBySecurityCode(string code) { return -1; }
			public List<string> GetAccounts() { return new List<string>(); }
			public string GetCodeSubAccountByIdSubAccount(int idSubAccount) { return string.Empty; }
			public int GetIdSubAccountByCodeSubAccount(string codeSubAccount) { return -1; }
			public bool FillSecurity(AdsSecurity security) { return false; }
			public ExchangeQuoteClient GetQuote(int idFI) { return null; }
			public FinInfoExtEntity GetFinInfo(int idFI) { return null; }
			public DateTime GetServerTime() { return DateTime.Now; }
			public Dictionary<FrontEndType, ConnectionStatus> GetConnectionStatuses() { return new Dictionary<FrontEndType, ConnectionStatus>(); }
		}

		public ScriptCompilerTests()
		{
			// The singleton is set up again before every test.
			ScriptsManager.Instance.Initialize(null, null, null, new NoInstruments());
		}

		public void Dispose()
		{
			// The compiler writes the assembly to the script's temporary path.
			foreach (string path in _built)
				File.Delete(path);
		}

		private Assembly Build(string source, out IScriptedCode code, List<CompilerError> errors)
		{
			var script = new IndicatorScript(source);
			// The path is recorded before building, so it is deleted even when the build fails.
			_built.Add(script.TemporaryPath);
			return ScriptCompiler.DoBuild(script, out code, errors, false);
		}

		[Fact]
		public void UserIndicatorCompilesAndEvaluatesOnBars()
		{
			var errors = new List<CompilerError>();
			IScriptedCode code;
			var assembly = Build(Doubled, out code, errors);

			// On failure, the assertion message lists each compiler error with its line.
			Assert.True(assembly != null, string.Join("\n", errors.Select(e => e.Line + ": " + e.ErrorText)));
			// As a chart runs a script indicator: through IndFromScript on the bars' closes.
			var indicator = new IndFromScript(code);
			var values = new SortedList<string, SortedList<long, double>>();
			indicator.InitSeries(values, new SortedList<string, AdsSeriesDrawing>());
			// The closes 10, 11.5 and 9 should give A the values 20, 23 and 18.
			var bars = new SortedList<long, double> { { 1000, 10 }, { 1060, 11.5 }, { 1120, 9 } };
			indicator.Evaluate(values, bars, default(DataPointsEnum), true, 0, "test");
			Assert.Equal(new[] { 20, 23, 18.0 }, values["A"].Values.ToArray());
		}

		[Fact]
		public void OnlyTheBuiltScriptConfirmsItsSourceHash()
		{
			var errors = new List<CompilerError>();
			IScriptedCode code;
			Build(Doubled, out code, errors);
			var initializer = ScriptCompiler.BuildInitializer(ScriptedCodeType.Indicator, Doubled, errors);
			// The hash is taken from the same source text that was built.
			var hash = ScriptCompiler.GetHashString(Doubled);

			Assert.True(code.CheckScriptHash(hash));
			// The initializer is built from Initialize alone and holds no hash to confirm.
			Assert.False(initializer.CheckScriptHash(hash));
		}

		[Fact]
		public void ScriptWithoutInputIsRefusedWithItsReason()
		{
			var errors = new List<CompilerError>();
			IScriptedCode code;
			// Without the AddInput line, the build has to report error 301 and return no assembly.
			var assembly = Build(Doubled.Replace("\tAddInput(\"Input\", Inputs.Price);\n", ""), out code, errors);

			Assert.Null(assembly);
			Assert.Contains(errors, e => e.ErrorNumber == "301");
		}

		[Fact]
		public void ScriptThatThrowsWhenCreatedIsRefusedWithAnError()
		{
			var errors = new List<CompilerError>();
			IScriptedCode code;
			// The field initializer throws each time the compiled class is instantiated.
			var assembly = Build("int[] Bars = new int[int.Parse(\"-1\")];\n" + Doubled, out code, errors);

			// The failure comes back through the errors list rather than as an exception.
			Assert.Null(assembly);
			Assert.NotEmpty(errors);
		}

		[Fact]
		public void TextAndFlagParametersReadBackTheirValuesAfterSerialize()
		{
			// Both parameters go into one stream and are read back in the same order they were
			// written.
			var stream = new MemoryStream();
			new AdsFuncParameter("Ticker", "SBER", "").Serialize(new BinaryWriterNullable(stream));
			new AdsFuncParameter("Short", true, "").Serialize(new BinaryWriterNullable(stream));
			stream.Position = 0;
			var reader = new BinaryReaderNullable(stream);
			var text = new AdsFuncParameter();
			var flag = new AdsFuncParameter();
			text.Deserialize(reader);
			flag.Deserialize(reader);

			Assert.Equal("SBER", text.RealValue);
			// The flag parameter has to come back with the Boolean type as well as its value.
			Assert.Equal(enumAllowedTypes.Boolean, flag.parType);
			Assert.True(flag.boolValue);
		}

		// A script's 1.5 read on a machine whose culture writes 1,5 (it threw there).
		[Fact]
		public void DecimalValueWithAPointIsReadWhateverTheCulture()
		{
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// The ru-RU culture writes 1.5 as 1,5.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
			try
			{
				ScriptAnalyzer.ParseValue4Type(enumAllowedTypes.Double, "1.5", out object value);

				Assert.Equal(1.5, value);
			}
			finally
			{
				// The culture is restored so that later tests on this thread keep the culture they
				// started with.
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
