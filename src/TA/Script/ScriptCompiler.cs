/*
 * Turns user script source into loaded .NET code. The Initialize method is first compiled on its
 * own into a temporary initializer class, which yields the declared name, inputs and series. The
 * full source is then wrapped in a generated class in the users namespace, compiled in memory with
 * CodeDom, and instantiated once to surface runtime errors. DoBuild picks the indicator or
 * strategy path. BuildAndSave also moves the temporary output to the script's binary path, and
 * RefreshMTS copies a rebuilt strategy's inputs, parameters and actions into an MTSItem. The
 * static drawing factory and indicator lookup come from SetDrawingFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using TA.Script;
using SELRABEX.Common.DataStructures;
using Core;

namespace TA.Script
{
	public class ScriptCompiler
	{
		/// <summary>
		/// Regex pair that rewrites calls of the form UsersNamespace.Name(args) inside a method
		/// into CustomIndicator("Name", args).
		/// </summary>
		public static class RegExpressions
		{
			/// <summary>
			/// Captures the whole call as indicatorRef, the identifier after the namespace and dot
			/// as indicatorName, and as params everything up to the last closing parenthesis the
			/// match can reach, because .* is greedy; nested calls therefore stay inside params for
			/// a later pass.
			/// </summary>
			public static readonly
			string UserIndicator = "(?<indicatorRef>" + TA.Script.ScriptedCode.UsersNamespace + "\\.(?<indicatorName>\\w+)\\((?<params>.*)\\))";

			/// <summary>
			/// Replacement text; ${indicatorName} and ${params} refer to the named groups of
			/// UserIndicator.
			/// </summary>
			public static readonly
			string CallUserIndicator = "CustomIndicator(\"${indicatorName}\", ${params})";
		}

		#region Constants / Static
		/// <summary>
		/// One-point trial series shared by every InitializeAndPrepare call in this class; filled
		/// once by the static constructor.
		/// </summary>
		private static readonly SortedList<long, double> pointsSimple = new SortedList<long, double>();
		private static readonly List<DataPoint> pointsCandle = new List<DataPoint>();
		/// <summary>
		/// Assemblies passed to every compile; the typeof entry is the file of the assembly that
		/// defines ScriptedCode, so generated classes can use the scripting base types.
		/// </summary>
		private static readonly string[] ReferencedLibraries = { "System.dll", "System.Drawing.dll", "mscorlib.dll", typeof(ScriptedCode).Assembly.Location, "System.Core.dll", };
		private static readonly int FirstRowsCount = 12;

		/// <summary>
		/// Opening of every generated file: the usings available to scripts, then the users
		/// namespace and its opening brace; the class declaration follows.
		/// </summary>
		private static readonly string Header = "using System;\n" +
			"using SELRABEX.Common.DataStructures;\n" +
			"using System.Drawing;\n" +
			"using System.Collections.Generic;\n" +
			"using System.Linq;\n" +
			"using TA.Script;\n" +
			"\n" +
			"namespace " + ScriptedCode.UsersNamespace + "\n" +
			"{\n";

		/// <summary>
		/// Closes the generated class and then the namespace, so the text before it must leave
		/// exactly those two braces open.
		/// </summary>
		private static readonly string Bottom = "\n}\n}";
		#endregion

		public enum ParseResult
		{
			Success,
			Error
		}

		/// <summary>
		/// Seeds the trial series with a single point at the current time with value 100 (candle
		/// open, high, low and close all 100). This lets compiled indicators be run once right
		/// after compilation.
		/// </summary>
		static ScriptCompiler()
		{
			DateTime dt = DateTime.Now;
			pointsSimple.Add(DataPoint.SecondsFromDateTime(dt), 100d);
			pointsCandle.Add(new OhlcvDataPointEntity(dt, 100d, 100, 100, 100, 11111));
		}

		/// <summary>
		/// Rebuilds mts.Binary and, on success, replaces the item's inputs and parameters with
		/// those of the new instance. For a blocked item, the if-then blocks in OnUpdate of
		/// mts.Source must also parse, and they replace the item's actions. Returns the success
		/// flag, the assembly (set even when the copy step is skipped) and the first error text or
		/// null.
		/// </summary>
		public static RefreshMTSResult RefreshMTS(MTSItem mts)
		{
			bool isSuccessfull = false;
			Assembly assembly = null;
			var errorGoogleBook = new List<CompilerError>();
			if (mts != null)
			{
				IScriptedCode code;
				assembly = DoBuild(mts.Binary, out code, errorGoogleBook, false);
				List<AdsIfThenAction> actions = null;
				var codeForStrategy = (ScriptedCode)code;
				// Short-circuit: an unblocked item never parses if-then blocks, so actions stays
				// null and is read only in the IsBlocked branch below.
				if (assembly != null
					&& (!mts.IsBlocked ||
					!(ExtractIfThenBlocks
						(
							code.Name,
							mts.Source,
							codeForStrategy.GetParameters(),
							codeForStrategy.AllInputs.Values.ToList(),
							codeForStrategy.Indicators,
							out actions,
							errorGoogleBook
						) != ParseResult.Success)))
				{
					// Inputs and parameters are cleared first so the item holds exactly the
					// rebuilt set, with nothing left over from an earlier build.
					mts.Inputs.Clear();
					foreach (var input in codeForStrategy.AllInputs)
					{
						mts.AddInput(input.Value);
					}
					mts.ClearParameters();
					foreach (var item in codeForStrategy.GetParameters())
					{
						mts.AddParameter(item);
					}
					if (mts.IsBlocked)
					{
						mts.Actions.Clear();
						foreach (var item in actions)
						{
							// Each action is stored under its own comment text.
							mts.AddAction(item.Comment, item);
						}
					}
					isSuccessfull = true;
				}
			}
			// Only the first collected error is reported; errors from DoBuild come before any from
			// if-then parsing.
			return new RefreshMTSResult(isSuccessfull, assembly, errorGoogleBook.Count > 0 ? errorGoogleBook[0].ErrorText : null);
		}

		/// <summary>
		/// Returns the compiled assembly and, through code, a live instance, or null with errors
		/// filled; errors is cleared on entry. Indicators must also pass InitializeAndPrepare on
		/// the one-point trial series, with inThread passed through, and strategies must pass
		/// ProcessInitialization. A null script returns null with no error.
		/// </summary>
		public static Assembly DoBuild(TorlafenScript script, out IScriptedCode code, List<CompilerError> errors, bool inThread)
		{
			Assembly assembly = null;
			code = null;
			errors.Clear();

			if (script != null)
			{
				Type type = null;
				string className = null;
				if (script.CodeType == ScriptedCodeType.Indicator)
				{
					if (CompileIndicator(script, out assembly, out className, errors))
					{
						if (assembly != null)
						{
							// The type is looked up by the name the preprocessor found, passed
							// through the same hex encoding the preprocessor used when it wrote
							// the class.
							type = assembly.GetType(GetUserIndicatorQualifiedName(className));
						}
					}
					if (type != null)
					{
						code = CreateInstance(type, script);
						// A false result clears both code and assembly and adds a line-0 error, so
						// BuildAndSave does not save the binary.
						if (!code.InitializeAndPrepare(pointsSimple, pointsCandle, inThread))
						{
							errors.Add(new CompilerError() { ErrorText = "Расчет индикатора занимает слишком много времени. Возможно Вы допустили ошибку в алгоритме.", Line = 0 });
							code = null;
							assembly = null;
						}
					}
				}
				else
				{
					// Any CodeType other than Indicator is compiled as a strategy.
					if (CompileStrategy(script, out assembly, out className, errors))
					{
						if (assembly != null)
						{
							type = assembly.GetType(GetUserStrategyQualifiedName(className));
						}
					}
					if (type != null)
					{
						try
						{
							code = CreateInstance(type, script);
							code.ProcessInitialization();
						}
						catch (System.Reflection.AmbiguousMatchException)
						{
							// AmbiguousMatchException here is reported as a parameter name
							// clashing with a reserved word; the assembly is dropped so nothing is
							// saved.
							errors.Add(new CompilerError() { ErrorText = "Название одного из параметров совпадает с одним из зарезервированных слов" });
							assembly = null;
						}
					}
				}
			}

			return assembly;
		}

		/// <summary>Выполняет компиляцию сборки по различным исходникам</summary>
		/// <param name="source">Исходный код на языке C#</param>
		/// <param name="path">Путь до результирующего файла</param>
		/// <param name="libraries">Список подключаемых библиотек</param>
		/// <param name="binary">Сборка после построения</param>
		/// <param name="errors">Коллекция сообщений после компиляции</param>
		/// <param name="debug">Включать ли отладочную информацию</param>
		/// <returns></returns>
		public static bool DoCompile(string source, string path, string[] libraries, out Assembly binary, List<CompilerError> errors, bool debug)
		{
			errors.Clear();
			binary = null;
			// /checked makes integer overflow in scripts throw at run time instead of wrapping;
			// OutputAssembly names the file that SaveAssembly later looks for.
			var provider = new CSharpCodeProvider();
			var options = new CompilerParameters
			{
				GenerateInMemory = true,
				GenerateExecutable = false,
				OutputAssembly = path,
				CompilerOptions = "/checked",
				IncludeDebugInformation = debug
			};
			var directory = Path.GetDirectoryName(path) + "\\";
			var fileName = Path.GetFileNameWithoutExtension(path);
			// With debug on, an existing .pdb beside the output is moved aside to a file named
			// with a new GUID before compiling.
			if (debug && File.Exists(directory + fileName + ".pdb"))
			{
				File.Move(directory + fileName + ".pdb", directory + fileName + "." + Guid.NewGuid().ToString());
			}
			options.ReferencedAssemblies.AddRange(libraries);
			var result = provider.CompileAssemblyFromSource(options, new string[] { source });
			bool success = !result.Errors.HasErrors;
			// Every diagnostic, warnings included, is copied. Line is changed after Add on the
			// same object, so the list sees the shifted number, which is zero or negative for
			// lines in the generated prefix.
			foreach (CompilerError error in result.Errors)
			{
				errors.Add(error);
				error.Line -= FirstRowsCount;
			}
			if (success)
			{
				binary = result.CompiledAssembly;
			}

			return success;
		}

		/// <summary>
		/// Instantiates script.ClassName from the given assembly, or from script.Assembly when that
		/// is null. It then attaches the sound and message managers and runs InitializeAndPrepare
		/// on the trial series with inThread true, returning null when that run fails. Throws
		/// ArgumentNullException when neither an assembly nor the type is found.
		/// </summary>
		public static IScriptedCode CreateInstance
			(TorlafenScript script, System.Reflection.Assembly assembly, ISoundManager soundManager, IMessagesManager messagesManager)
		{
			Assembly assebmly = assembly ?? script.Assembly;
			if (assebmly == null)
			{
				throw new ArgumentNullException("Assembly is not defined!");
			}
			Type type = assebmly.GetType(script.ClassName);
			if (type == null)
			{
				throw new ArgumentNullException("Assembly has no defined type!");
			}
			var ret = CreateInstance(type, script);
			if (ret != null)
			{
				ret.SoundManager = soundManager;
				ret.MessagesManager = messagesManager;
				if (!ret.InitializeAndPrepare(pointsSimple, pointsCandle, true))
				{
					ret = null;
				}
			}

			return ret;		
		}

		/// <summary>
		/// Preprocesses and compiles an indicator into script.TemporaryPath, then instantiates it
		/// once to find runtime errors. A preprocessing failure adds a single error, and className
		/// comes from preprocessing even when compilation later fails.
		/// </summary>
		public static bool CompileIndicator(TorlafenScript script, out Assembly binary, out string className, List<CompilerError> errors)
		{
			bool success = false;
			errors.Clear();
			binary = null;

			string processed;
			CompilerError error;
			ScriptInitializerForIndicator init;
			if (PreprocessIndicator(script.Source, out className, out processed, out error, out init))
			{
				success = DoCompile(processed, script.TemporaryPath, ReferencedLibraries, out binary, errors, false);
				LookupMoreErrors(script, ref binary, errors, ref success);
			}
			else if (error != null)
			{
				errors.Add(error);
			}

			return success;
		}

		/// <summary>
		/// Runs only after a successful compile. It creates an instance with mock managers so that
		/// exceptions thrown while creating or initializing the script become line-0 errors. Each
		/// inner exception of an AggregateException becomes its own error, and any failure clears
		/// binary and ok. A false InitializeAndPrepare is not caught here, because CreateInstance
		/// then just returns null.
		/// </summary>
		private static void LookupMoreErrors(TorlafenScript script, ref Assembly binary, ICollection<CompilerError> errors, ref bool ok)
		{
			if (!ok)
			{
				return;
			}
			try
			{
				CreateInstance(script, binary, new MockSoundManager(), new MockMessagesManager());
			}
			catch (AggregateException aggrex)
			{
				foreach (var each in aggrex.InnerExceptions)
				{
					errors.Add(new CompilerError { Line = 0, ErrorText = each.Message });
				}
				binary = null;
				ok = false;
			}
			catch (Exception ex)
			{
				errors.Add(new CompilerError { Line = 0, ErrorText = ex.Message });
				binary = null;
				ok = false;
			}
		}

		/// <summary>Предварительная обработка основного файла скрипта индикатора.</summary>
		/// <param name="src">Исходный код используемый в описании индикатора.</param>		
		/// <param name="processed">Измененный исходный код, для построения индикатора.</param>
		/// <param name="className">Имя класса индикатора</param>
		/// <returns></returns>
		protected static bool PreprocessIndicator(string src, out string className, out string processed, out CompilerError error, out ScriptInitializerForIndicator ini)
		{
			// Returns whether className is non-empty at the end. Validation branches return false
			// directly, possibly with the name already set. The catch resets className so the
			// final check yields false.
			className = ""; error = null; ini = null;
			processed = src;

			try
			{
				List<CompilerError> errors = new List<CompilerError>();
				// The initializer compiles only the Initialize method, so the declared name,
				// inputs and output series are known before the full source is compiled.
				ini = BuildInitializer(ScriptedCodeType.Indicator, src, errors) as ScriptInitializerForIndicator;

				if (ini != null)
				{
					className = ini.IndicatorName;
					// Checks run in order and the first failure wins: name present, at least one
					// input, at least one output series, at most one input, and that input named
					// Input. Error numbers 300 to 304 follow the same order.
					if (className == string.Empty)
					{
						error = new CompilerError("", 0, 0, "300", "Не задано имя индикатора IndicatorName");
						return false;
					}

					if (ini.AllInputs.Count == 0)
					{
						error = new CompilerError("", 0, 0, "301", "Не задано ни одного входного ряда");
						return false;
					}

					if (ini.Series.Count == 0)
					{
						error = new CompilerError("", 0, 0, "302", "Не задано ни одного выходного ряда");
						return false;
					}

					if (ini.AllInputs.Count > 1)
					{
						error = new CompilerError("", 0, 0, "303", "Индикатор поддерживает работу только с одним рядом");
						return false;
					}

					if (ini.AllInputs.First().Name != "Input")
					{
						error = new CompilerError("", 0, 0, "304", "Название ряда индикатора должно быть Input");
						return false;
					}

					var sb = new StringBuilder();
					sb.AppendLine(Header);
					// The class name is the hex form of the indicator name, so any characters the
					// user chose still give a valid identifier.
					sb.AppendLine(string.Format("public class {0}: ScriptedIndicator, IScriptedIndicator", GetUserIndicatorClassName(className)));
					sb.AppendLine("{");
					// Calls to other user indicators inside Evaluate are rewritten before the
					// keyword replacement below.
					PreprocessCustomIndicatorsUsing(ref processed, "Evaluate");
					// \b leaves identifiers that only contain the word, such as functionName,
					// unchanged; every standalone function keyword becomes public override void,
					// the one before Initialize included.
					sb.AppendLine(Regex.Replace(processed, @"\bfunction\b", "public override void"));
					sb.AppendLine();
					AddExtraFunctionality(ini, sb);
					// The hash is taken from the original source, not the processed text, so
					// CheckScriptHash matches GetHashString of what the user wrote.
					AddExtraMethods(sb, GetHashString(src));
					sb.AppendLine(Bottom);

					processed = sb.ToString();
				}
				else
				{
					// Without an initializer, the first error from building it is reported, or the
					// generic error 151 when none was recorded.
					if (errors.Count > 0)
					{
						error = errors[0];
					}
					else
					{
						error = new CompilerError("", 0, 0, "151", "Ошибка предварительной компиляции");
					}
				}
			}
			catch (Exception e)
			{
				error = new CompilerError("", 0, 0, "200", String.Format("Ошибка предварительной компиляции [{0}]", e.Message));
				className = string.Empty;
			}

			return className != string.Empty;
		}

		protected static bool PreprocessCustomIndicatorsUsing(ref string source, string funcName)
		{
			int startLine;
			int count;
			// Returns false and leaves source unchanged when the method is not found. With users
			// namespace N, "N.A(N.B(x))" becomes CustomIndicator("A", N.B(x)) on the first pass.
			// On the second it becomes CustomIndicator("A", CustomIndicator("B", x)), and the loop
			// runs until no match remains.
			var m = ScriptAnalyzer.ExtractMethod(source, funcName, out startLine, out count);
			var res = m;
			if (m == "")
			{
				return false;
			}

			while(Regex.Matches(res, RegExpressions.UserIndicator).Count > 0)
			{
				res = Regex.Replace(res, RegExpressions.UserIndicator, RegExpressions.CallUserIndicator);
			}
			// String.Replace swaps every occurrence of the extracted method text in the source.
			source = source.Replace(m, res);
			return true;
		}

		/// <summary>Предварительное построение файла скрипта инициализации (определение входных рядов, параметров, свойств индикатора)</summary>		
		/// <param name="type">Тип скрипта</param>
		/// <param name="src">Исходный код используемый в описании индикатора</param>
		/// <param name="errors">Коллекция сообщений об ошибках</param>
		/// <returns>Результат предварительного построения</returns>
		public static IScriptedCode BuildInitializer(ScriptedCodeType type, string src, List<CompilerError> errors)
		{
			// Compiles a throwaway class holding only Initialize, plus an empty Evaluate or
			// OnUpdate to satisfy the script interface. It then instantiates that class and calls
			// ProcessInitialization; callers read the name, inputs, parameters and series from the
			// returned object. Any exception becomes error 150 and null is returned.
			IScriptedCode code = null;
			try
			{
				Guid guid = Guid.NewGuid();
				int count;
				// The GUID without braces and hyphens gives each call a unique class name made
				// only of letters, digits and the init prefix.
				string temp_class = "init" + guid.ToString().Replace("{", "").Replace("}", "").Replace("-", "");
				// Both out values go to one variable because neither the start line nor the count
				// is needed here.
				var method = ScriptAnalyzer.ExtractMethod(src, "Initialize", out count, out count);
				var convertedMethod = Regex.Replace(method, @"\bfunction\b", "public void");
				string file;
				if (type == ScriptedCodeType.Indicator)
				{
					file = Header + "public class " + temp_class + " : ScriptInitializerForIndicator, IScriptedIndicator" +
						"\n{" + convertedMethod + "\npublic void Evaluate(){}" + Bottom;
				}
				else
				{
					file = Header + "public class " + temp_class + " : ScriptInitializerForStrategy, IScriptedStrategy" +
						"\n{" + convertedMethod + "\npublic void OnUpdate(){}" + Bottom;
				}
				// The delete of this .tmp file is reached only after a successful compile and
				// instantiation.
				var path = ScriptPaths.Instance.GetBinaryPath(type) + temp_class + ".tmp";
				Assembly assembly;
				bool success = DoCompile(file, path, ReferencedLibraries, out assembly, errors, false);
				if (success)
				{
					var type_init = assembly.GetType(ScriptedCode.UsersNamespace + "." + temp_class);
					// Called without a script, so a compiler version mismatch throws instead of
					// rebuilding, and the catch below turns it into error 150.
					code = CreateInstance(type_init);
					code.ProcessInitialization();
					File.Delete(path);
				}
			}
			catch (Exception ex)
			{
				errors.Add(new CompilerError("", 0, 0, "150", "Ошибка предварительной компиляции: " + ex.Message));
			}
			return code;
		}

		/// <summary>
		/// Appends overrides that compare their argument with values written into the generated
		/// code at compile time: the current CompilerVersion and, when given, the source hash.
		/// Doubled braces are literal braces in AppendFormat.
		/// </summary>
		private static void AddExtraMethods(StringBuilder sb, string hash)
		{
			sb.AppendFormat("\npublic override bool CheckCompilerVersion(string version)" +
				"{{return String.Equals(\"{0}\", version);}}", ScriptedCode.CompilerVersion);
			if (hash != null)
			{
				sb.AppendFormat("\npublic override bool CheckScriptHash(string hash)" +
				"{{return String.Equals(\"{0}\", hash);}}", hash);
			}
		}
		/// <summary>Предварительная обработка основного файла скрипта Советника.</summary>
		/// <param name="src">Исходный код используемый в описании индикатора.</param>		
		/// <param name="processed">Измененный исходный код, для построения индикатора.</param>
		/// <param name="className">Имя класса индикатора</param>
		/// <param name="strat">Имя стратегии советника</param>
		/// <returns></returns>
		protected static bool PreprocessStrategy(string src, out string className, out string processed, out CompilerError error, out ScriptInitializerForStrategy strat)
		{
			// Same flow as PreprocessIndicator, plus a check that each indicator referenced as
			// MY.Name( in the comment-free source exists and has an assembly. All missing names
			// are reported together as error 299, before the name and input checks.
			className = "";
			error = null;
			processed = src;
			strat = null;
			var sourceWithoutComments = GetSrcWithoutComments(src);

			try
			{
				List<CompilerError> errors = new List<CompilerError>();
				strat = BuildInitializer(ScriptedCodeType.Strategy, src, errors) as ScriptInitializerForStrategy;

				if (strat != null)
				{
					if (rex.IsMatch(sourceWithoutComments))
					{
						var refs = new HashSet<string>();
						foreach (Match m in rex.Matches(sourceWithoutComments))
						{
							// Each match starts with MY. and ends with an opening parenthesis, so
							// dropping three characters in front and one at the end leaves the
							// name: "MY.Sma(" has length 7 and Substring(3, 3) gives Sma. The set
							// removes duplicates.
							refs.Add(m.Value.Substring(3, m.Value.Length - 4));
						}
						StringBuilder sbMissing = new StringBuilder();
						bool isError = false;
						foreach (string name in refs)
						{
							// GetIndicatorByName is set only by SetDrawingFactory; if it is still
							// null this throws, and the catch reports error 200.
							var item = GetIndicatorByName.Invoke(name);
							if (item == null || !item.HasAssebmly)
							{
								sbMissing.AppendFormat("Установите и скомпилируйте индикатор {0} из библиотеки индикаторов." + Environment.NewLine, name);
								isError = true;
							}
						}
						if (isError)
						{
							error = new CompilerError("", 0, 0, "299", sbMissing.ToString());
							return false;
						}
					}

					className = strat.StrategyName;
					if (className == string.Empty)
					{
						error = new CompilerError("", 0, 0, "300", "Не задано имя индикатора StrategyName");
						return false;
					}

					if (strat.AllInputs.Count == 0)
					{
						error = new CompilerError("", 0, 0, "301", "Не задано ни одного входного ряда");
						return false;
					}

					// A single input needs no trading flag. With two or more, exactly one must
					// have IsForTrading, and both zero and several are rejected with code 302.
					if (strat.AllInputs.Count > 1)
					{
						int cnt = strat.AllInputs.Count(i => i.IsForTrading);
						if (cnt != 1)
						{
							string s = cnt == 0 ?
								"Один входной ряд должен быть отмечен как торговый" :
								"Только один входной ряд может быть отмечен как торговый";
							error = new CompilerError("", 0, 0, "302", s);
							return false;
						}
					}

					var sb = new StringBuilder();
					sb.AppendLine(Header);
					sb.AppendLine(string.Format("public class {0}: ScriptedStrategy, IScriptedStrategy", GetUserStrategyClassName(className)));
					sb.AppendLine("{");
					// In strategies the user-indicator calls are rewritten inside OnUpdate; the
					// rest mirrors the indicator path.
					PreprocessCustomIndicatorsUsing(ref processed, "OnUpdate");
					sb.AppendLine(Regex.Replace(processed, @"\bfunction\b", "public override void"));
					sb.AppendLine();
					AddExtraFunctionality(strat, sb);
					AddExtraMethods(sb, GetHashString(src));
					sb.AppendLine(Bottom);

					processed = sb.ToString();
				}
				else
				{
					if (errors.Count > 0)
					{
						error = errors[0];
					}
					else
					{
						error = new CompilerError("", 0, 0, "151", "Ошибка предварительной компиляции");
					}
				}
			}
			catch (Exception e)
			{
				error = new CompilerError("", 0, 0, "200", String.Format("Ошибка предварительной компиляции [{0}]", e.Message));
				className = string.Empty;
			}

			return className != string.Empty;
		}

		public static string GetHashString(string code)
		{
			// Removing all whitespace first makes the hash ignore indentation and line breaks. The
			// UTF-16 bytes are hashed with MD5 and written as 32 uppercase hex digits.
			var reg = new Regex(@"\s+");
			code = reg.Replace(code, string.Empty);
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(code);
			StringBuilder sBuilder = new StringBuilder();
			var md5Hasher = System.Security.Cryptography.MD5.Create();
			byte[] data = md5Hasher.ComputeHash(bytes);
			foreach (byte b in data)
			{
				sBuilder.Append(b.ToString("X2"));
			}
			return sBuilder.ToString();
		}

		public static string GetSrcWithoutComments(string src)
		{
			//1. remove comment strings at the end of lines
			//2. remove comment blocks anywhere in the source
			string strWithoutComments = null;
			string line = null;
			StringBuilder sbResultCode = new StringBuilder();
			using (TextReader txtRdr = new StringReader(src))
			{
				using (TextWriter txtWrtr = new StringWriter(sbResultCode))
				{
					while ((line = txtRdr.ReadLine()) != null)
					{
						// Works on raw text, so a // inside a string literal also ends the kept
						// part of the line.
						if (line.IndexOf("//") >= 0)
						{
							txtWrtr.WriteLine(line.Substring(0, line.IndexOf("//")));
						}
						else
						{
							txtWrtr.WriteLine(line);
						}
					}
				}
			}
			strWithoutComments = sbResultCode.ToString();
			int blockBeg = strWithoutComments.IndexOf("/*");
			int blockEnd = strWithoutComments.IndexOf("*/");
			while ((blockBeg >= 0) && (blockEnd >= 0) && (blockEnd > blockBeg))
			{
				strWithoutComments = strWithoutComments.Remove(blockBeg, blockEnd - blockBeg + 2);
				blockBeg = strWithoutComments.IndexOf("/*");
				blockEnd = strWithoutComments.IndexOf("*/");
			}
			return strWithoutComments;
		}

		/// <summary>
		/// Emits the members declared by Initialize into the generated class: inputs, then
		/// parameters and variables (the flag to Prepare4Compiler tells them apart), then output
		/// series. Properties become [GlobalVariable] auto-properties. When any exist, a
		/// ReinitGlobalVariables override resets each to its initial value. Always returns true.
		/// </summary>
		protected static bool AddExtraFunctionality(ScriptInitializer init, StringBuilder sb)
		{
			foreach (AdsInput input in init.AllInputs)
			{
				sb.AppendLine(input.Prepare4Compiler());
			}
			sb.AppendLine();
			foreach (AdsFuncParameter item in init.Parameters)
			{
				sb.AppendLine(item.Prepare4Compiler(false));
			}
			foreach (AdsFuncParameter item in init.Variables)
			{
				sb.AppendLine(item.Prepare4Compiler(true));
			}
			foreach (XSeries item in init.Series)
			{
				sb.Append(item.Prepare4Compiler());
			}
			StringBuilder varsM = new StringBuilder();
			if (init.Properties.Count > 0)
			{
				varsM.AppendLine("protected override void ReinitGlobalVariables()");
				varsM.AppendLine("{");
				foreach (var item in init.Properties)
				{
					// Properties with an error are skipped entirely and get neither a declaration
					// nor a reset line.
					if (item.Value.Error == null)
					{
						sb.AppendLine("[GlobalVariable]");
						sb.AppendLine(string.Format("protected {0} {1} {2}",
							TypesList.TypeAsString(item.Value.Type), item.Key, "{ get; set; }"));
						// Arrays are zeroed in place and generic types get a call to Clear. A
						// DateTime is rebuilt from its ticks and strings become literals. Other
						// values use their lowercased ToString with commas turned into dots, so
						// True becomes true and 1,5 from a comma-decimal culture becomes 1.5. Null
						// non-collection values get no reset line.
						if (item.Value.Type.IsArray)
						{
							varsM.AppendLine(string.Format("Array.Clear({0}, 0, {0}.Length);", item.Key));
						}
						else if (item.Value.Type.IsGenericType)
						{
							varsM.AppendLine(string.Format("{0}.Clear();", item.Key));
						}
						else if (item.Value.Value != null)
						{
							if (item.Value.Value is DateTime)
							{
								varsM.AppendLine(string.Format("{0} = new DateTime({1});", item.Key, ((DateTime)item.Value.Value).Ticks));
							}
							else if (item.Value.Value is string && item.Value.Value != null)
							{
								varsM.AppendLine(string.Format("{0} = \"{1}\";", item.Key,
									((string)item.Value.Value).Replace("\\", "\\\\")));
							}
							else
							{
								varsM.AppendLine(string.Format("{0} = {1};", item.Key,
									item.Value.Value.ToString().ToLower().Replace(',', '.')));
							}
						}
					}
				}
				varsM.AppendLine("}");
				sb.AppendLine(varsM.ToString());
			}
			return true;
		}

		/// <summary>
		/// Writes each character as four UTF-32 little-endian bytes of two lowercase hex digits
		/// each, so the result holds only 0-9 and a-f: "A" gives 41000000 and "AB" gives
		/// 4100000042000000. Equal names always map to equal identifiers.
		/// </summary>
		private static string CreateCompilatorFriendlyName(string name)
		{
			var bytearray = System.Text.Encoding.UTF32.GetBytes(name);
			StringBuilder sbInHex = new StringBuilder(bytearray.Length * 2);
			foreach (byte bytedigit in bytearray)
			{
				sbInHex.AppendFormat("{0:x2}", bytedigit);
			}
			return sbInHex.ToString();
		}

		private static string GetUserStrategyClassName(string name)
		{
			return string.Format("_user_strategy_{0}", CreateCompilatorFriendlyName(name));
		}

		private static string GetUserIndicatorClassName(string name)
		{
			return string.Format("_user_indicator_{0}", CreateCompilatorFriendlyName(name));
		}


		/// <summary>
		/// Namespace-qualified form used by DoBuild with Assembly.GetType; it must stay in step
		/// with the class names the preprocessors write.
		/// </summary>
		public static string GetUserStrategyQualifiedName(string name)
		{
			return string.Format("{0}.{1}", ScriptedCode.UsersNamespace, GetUserStrategyClassName(name));
		}

		public static string GetUserIndicatorQualifiedName(string name)
		{
			return string.Format("{0}.{1}", ScriptedCode.UsersNamespace, GetUserIndicatorClassName(name));
		}

		/// <summary>
		/// Builds with inThread true and stores the result in script.Assembly even when it is null.
		/// On success the temporary output is saved as the binary before onSuccess receives the
		/// instance. On failure onFailure gets the errors, and either callback may be null.
		/// </summary>
		public static void BuildAndSave(TorlafenScript script, Action<IScriptedCode> onSuccess, Action<IList<CompilerError>> onFailure)
		{
			IScriptedCode code;
			List<CompilerError> errors = new List<CompilerError>();
			var assembly = DoBuild(script, out code, errors, true);
			script.Assembly = assembly;
			if (assembly != null)
			{
				SaveAssembly(script);
				if (onSuccess != null)
				{
					onSuccess.Invoke(code);
				}
			}
			else
			{
				if (onFailure != null)
				{
					onFailure.Invoke(errors);
				}
			}
		}

		/// <summary>
		/// Does nothing if the temporary file is missing. Otherwise it reads the whole file,
		/// truncates it and writes the same bytes back through a new stream. It then replaces any
		/// existing BinaryPath file by moving the temporary file there.
		/// </summary>
		public static void SaveAssembly(TorlafenScript script)
		{
			FileStream stream = null;
			try
			{
				if (!File.Exists(script.TemporaryPath))
				{
					return;
				}
				stream = new FileStream(script.TemporaryPath, FileMode.Open, FileAccess.ReadWrite);
				byte[] data;
				using (BinaryReader reader = new BinaryReader(stream))
				{
					data = reader.ReadBytes((int)stream.Length);
					stream.SetLength(0);
					reader.Close();
				}
				stream = new FileStream(script.TemporaryPath, FileMode.Open, FileAccess.ReadWrite);
				using (BinaryWriter writer = new BinaryWriter(stream))
				{
					writer.Write(data);
					writer.Flush();
				}
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
			// The existing file is deleted first because File.Move throws when the destination
			// already exists.
			if (File.Exists(script.BinaryPath))
			{
				File.Delete(script.BinaryPath);
			}
			File.Move(script.TemporaryPath, script.BinaryPath);
		}

		/// <summary>
		/// Strategy counterpart of CompileIndicator: preprocess, compile to script.TemporaryPath,
		/// then instantiate once to find runtime errors.
		/// </summary>
		private static bool CompileStrategy(TorlafenScript script, out Assembly binary, out string className, List<CompilerError> errors)
		{
			bool success = false;
			errors.Clear();
			binary = null;

			string processed;
			CompilerError error;
			ScriptInitializerForStrategy strategy;
			if (PreprocessStrategy(script.Source, out className, out processed, out error, out strategy))
			{
				success = DoCompile(processed, script.TemporaryPath, ReferencedLibraries, out binary, errors, false);
				LookupMoreErrors(script, ref binary, errors, ref success);
			}
			else if (error != null)
			{
				errors.Add(error);
			}
			return success;
		}

		/// <summary>
		/// Creates an instance with Activator; if that throws, the script is rebuilt once through
		/// BuildAndSave and the rebuilt instance is used. If CheckCompilerVersion fails, a rebuild
		/// is started that only logs errors, while the returned object still comes from the old
		/// type; without a script this throws instead. Finally the shared drawing factory is
		/// attached.
		/// </summary>
		protected static IScriptedCode CreateInstance(Type type, TorlafenScript script = null)
		{
			IScriptedCode result = null;
			try
			{
				result = Activator.CreateInstance(type) as IScriptedCode;
			}
			catch (Exception)
			{
				// BuildAndSave reaches this method again through DoBuild, so the flag makes a
				// second failure rethrow instead of recursing. The finally block resets it even
				// when the rebuild throws.
				if (isRebuilding)
				{
					throw;
				}
				isRebuilding = true;
				try
				{
					BuildAndSave(script, ind =>
					{
						result = ind;
					},
					errors =>
					{
						SELRABEX.Common.Helpers.LogFileManager.AddError("FileNotFoundException BuildAndSave failed",null, "error");
					});
				}
				finally
				{
					isRebuilding = false;
				}
			}
			// Null here means the type does not implement IScriptedCode or the rebuild gave no
			// instance.
			if (result == null)
			{
				throw new NullReferenceException("Не удалось создать экземпляр класса " + type.Name);
			}
			if (!result.CheckCompilerVersion(ScriptedCode.CompilerVersion))
			{
				if (script != null)
				{
					// The rebuilt class is generated with the current CompilerVersion, so its own
					// version check passes and this call does not repeat.
					ScriptCompiler.BuildAndSave(script, null, delegate(IList<CompilerError> errors)
						{
							StringBuilder sb = new StringBuilder();
							foreach (CompilerError item in errors)
							{
								sb.AppendFormat("{0}\n", new CompilerMessage(item));
							}
							SELRABEX.Common.Helpers.LogFileManager.AddError(String.Format("Try to build {0} ",
								(result is IScriptedIndicator) ? "an indicator" : "a strategy") + script.Name + " failed:\n" + sb.ToString(), null, "error");
						});
				}
				else
				{
					throw new System.Data.VersionNotFoundException("Некорректное значение версии компилятора");
				}
			}

			// DrawingPointAlgorithmFactory is null until SetDrawingFactory has run.
			result.DrawingPointAlgorithmFactory = DrawingPointAlgorithmFactory;
			return result;
		}

		/// <summary>
		/// Parses OnUpdate of source into if-then actions. A parser exception adds error 404 under
		/// className and returns Error with ifthens null. On success, each condition's left and
		/// right parts are resolved against indicators; ifthens also stays null when the parser
		/// returns null.
		/// </summary>
		public static ParseResult ExtractIfThenBlocks(
			string className, string source,
			List<AdsFuncParameter> parameters,
			List<AdsInput> inputs,
			List<AdsIndicatorDefinition> indicators,
			out List<AdsIfThenAction> ifthens,
			List<CompilerError> errors)
		{
			var res = ParseResult.Success;
			int startLine;
			int count;
			string methodText = ScriptAnalyzer.ExtractMethod(source, "OnUpdate", out startLine, out count);
			List<AdsIfThenAction> action = null;
			ifthens = null;
			try
			{
				action = IfThenParser.ExtractIfThenBlocks(methodText, parameters, inputs, false);
			}
			catch (Exception)
			{
				errors.Add(new CompilerError(className, 0, 0, "404", "Ошибка предварительного разбора условных конструкций!"));
				res = ParseResult.Error;
			}

			if (res == ParseResult.Success && action != null)
			{
				ifthens = new List<AdsIfThenAction>();
				foreach (var itm in action)
				{
					ifthens.Add(itm);
					for (int i = 0; i < itm.Conditions.Rows.Count; ++i)
					{
						// Each row's Condition column is cast to AdsIF, which throws if another
						// type is stored there.
						AdsIF adsInd = (AdsIF)itm.Conditions.Rows[i]["Condition"];
						adsInd.LeftPart.LookForIndicator(indicators);
						adsInd.RightPart.LookForIndicator(indicators);
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Static dependencies set by SetDrawingFactory and shared by all callers; the lookup
		/// delegate is read only by PreprocessStrategy.
		/// </summary>
		private static IDrawingPointAlgorithmFactory DrawingPointAlgorithmFactory;
		private static Func<string, TorlafenScript> GetIndicatorByName;
		public static void SetDrawingFactory(IDrawingPointAlgorithmFactory drawingPointAlgorithmFactory, Func<string, TorlafenScript> getIndicatorByName)
		{
			DrawingPointAlgorithmFactory = drawingPointAlgorithmFactory;
			GetIndicatorByName = getIndicatorByName;
		}
		/// <summary>
		/// Matches MY. followed by letters only and an opening parenthesis, so a name with digits
		/// or underscores is not matched.
		/// </summary>
		private static Regex rex = new Regex(@"MY\.[a-zA-Z]*\(");
		/// <summary>
		/// Thread-static, so a rebuild running on one thread does not block another thread from
		/// rebuilding.
		/// </summary>
		[ThreadStatic]
		private static bool isRebuilding;
	}
}
