/*
 * Gathers the shared pieces for building one expression tree that converts entities of type T:
 * parameter and variable expressions, the list of body expressions, byte-offset bookkeeping,
 * resume labels, and helpers that write strings straight into a StreamWriter's character buffer.
 * Properties such as Shift, Size or LabelState create their ParameterExpression on first read and
 * keep it, so every expression built from one instance refers to the same variable. GetVariables
 * later declares only the variables that were actually created. Generated code is appended to
 * Expressions through Tap, TapAssign, FillTypes or AddReCall and wrapped by GetBlock. Byte reads
 * and writes advance a build-time Position, so they must be requested in the order the bytes lie
 * in the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.IO;
using System.Configuration.Assemblies;

using NetProtocol.Delegates;
using NetProtocol.Converting;
using NetProtocol.Interfaces;
using NetProtocol.Entities;

namespace NetProtocol.Managers
{
	#region ParameterManager
	internal sealed class ParameterManager<T>
		: BaseOperators, IParameterManager
	{
		#region Common
		public ParameterExpression Random
		{
			get
			{
				return this._random ?? 
					(this._random = Expression.Parameter(typeof(Random), "Random"));
			}
		}
		/// <summary>
		/// Start is a by-ref int, so generated code that assigns it changes the caller's variable.
		/// The Write branch of AddReCall passes it on and then copies it back into Shift.
		/// </summary>
		public ParameterExpression Start
		{
			get
			{
				return this._start ?? 
					(this._start = Expression.Parameter(typeof(int).MakeByRefType(), "Start"));
			}
		}
		public ParameterExpression Bytes
		{
			get
			{
				return this._bytes ?? 
					(this._bytes = Expression.Parameter(typeof(byte[]), "Bytes"));
			}
		}
		public ParameterExpression Shift
		{
			get
			{
				return this._shift ?? 
					(this._shift = Expression.Parameter(typeof(int), "Shift"));
			}
		}
		public ParameterExpression Size
		{
			get
			{
				return this._size ?? 
					(this._size = Expression.Parameter(typeof(int), "Size"));
			}
		}
		/// <summary>
		/// Build-time byte offset that GetShift adds to Shift. SetByte and GetByte raise it by one
		/// each time they are called while building, not when the tree runs.
		/// </summary>
		public int Position { get; set; }
		public ParameterExpression Index
		{
			get
			{
				return this._index ?? 
					(this._index = Expression.Parameter(typeof(int), "Index"));
			}
		}
		public ParameterExpression Length
		{
			get
			{
				return this._length ?? 
					(this._length = Expression.Parameter(typeof(int), "Length"));
			}
		}
		public ParameterExpression Ticks
		{
			get
			{
				return this._ticks ?? 
					(this._ticks = Expression.Parameter(typeof(long), "Ticks"));
			}
		}
		public ParameterExpression Entity
		{
			get
			{
				return this._entity ?? 
					(this._entity = Expression.Parameter(typeof(T), "Entity"));
			}
			set
			{
				this._entity = value;
			}
		}
		/// <summary>
		/// Returns the backing field without creating it, so the result is null until Entity has
		/// been read or set.
		/// </summary>
		public ParameterExpression CurrentEntity()
		{
			return this._entity;
		}
		public ParameterExpression Type
		{
			get
			{
				return this._type ?? 
					(this._type = Expression.Parameter(typeof(Type), "Type"));
			}
		}
		/// <summary>
		/// Like CurrentEntity, this never creates the parameter and returns null until Type has
		/// been read.
		/// </summary>
		public ParameterExpression CurrentType()
		{
			return this._type;
		}
		public ParameterExpression Types
		{
			get
			{
				return this._types ?? 
					(this._types = Expression.Parameter(typeof(HashSet<Type>), "Types"));
			}
		}
		public ParameterExpression StringBuilder
		{
			get
			{
				return this._stringBuilder ?? 
					(this._stringBuilder = Expression.Parameter(typeof(StringBuilder), "StringBuilder"));
			}
			set
			{
				this._stringBuilder = value;
			}
		}
		/// <summary>
		/// Resolved once per instance and reused by every StringBuilderAppend call.
		/// </summary>
		private readonly MethodInfo _stringBuilderAppend = 
			BaseConstants.GetMethod<StringBuilder>("Append", new[] { typeof(string) });
		public void StringBuilderAppend(ICollection<Expression> expressions, Expression getString)
		{
			expressions.Add(
				Expression.Call(this.StringBuilder, this._stringBuilderAppend, getString));
		}
		public ParameterExpression TextWriter
		{
			get
			{
				return this._textWriter ?? 
					(this._textWriter = Expression.Parameter(typeof(StreamWriter), "TextWriter"));
			}
			set
			{
				this._textWriter = value;
			}
		}
		/// <summary>
		/// charPos, charLen, charBuffer and stream are private StreamWriter fields bound by name;
		/// Mono's StreamWriter names them with a leading underscore (_charPos ...).
		/// </summary>
		private MemberExpression TextWriterField(string name)
		{
			// The lookup ignores case, so "Stream" also matches a field spelled stream. When no
			// field matches, the underscore-prefixed name is used, and Expression.Field throws
			// while building if that name is missing too.
			return Expression.Field(this.TextWriter, typeof(StreamWriter).GetField(name,
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.IgnoreCase) != null ? name : "_" + name);
		}
		/// <summary>
		/// These member expressions are cached on the current TextWriter parameter, so TextWriter
		/// must be set before any of them is first read; assigning it later does not rebuild them.
		/// </summary>
		public MemberExpression TextWriterPos
		{
			get
			{
				return this._textWriterPos ??
					(this._textWriterPos = TextWriterField("charPos"));
			}
		}
		public MemberExpression TextWriterLen
		{
			get
			{
				return this._textWriterLen ??
					(this._textWriterLen = TextWriterField("charLen"));
			}
		}
		public MemberExpression TextWriterBuffer
		{
			get
			{
				return this._textWriterBuffer ??
					(this._textWriterBuffer = TextWriterField("charBuffer"));
			}
		}
		public MemberExpression TextWriterStreamPosition
		{
			get
			{
				return this._textWriterStreamPosition ??
					(this._textWriterStreamPosition = Expression.Property(
					TextWriterField("Stream"), "Position"));
			}
		}
		/// <summary>
		/// Writes getString into the writer's buffer as a field exactly width characters wide. A
		/// shorter string is right-aligned, and the gap keeps whatever the buffer already held (see
		/// TextWriterInitBufer). A longer string is cut to its first width characters.
		/// </summary>
		public void TextWriterWrite(ICollection<Expression> expressions,
			Expression width, Expression getString)
		{
			// When the caller passes the String variable itself, no self-assignment is emitted.
			if (this.String != getString)
				expressions.Add(Assign(this.String, getString));
			expressions.Add(
				Assign(this.Size, 
				Expression.Property(this.String, "Length")));
			// Example: width 5 and "abc" give Size 3, so Pos skips 2 characters and then 3 are
			// copied. "abcdefg" sets Size to 5, so only "abcde" is copied.
			expressions.Add(
				IfThen(Expression.LessThan(this.Size, width),
				AddAssign(this.TextWriterPos, Subtract(width, this.Size)),
				Assign(this.Size, width)));
			// string.CopyTo(sourceIndex 0, destination buffer, destinationIndex Pos, count Size).
			// Pos must leave Size free characters, because nothing here checks the buffer length.
			expressions.Add(
				Expression.Call(
					this.String, BaseConstants.StringCopyTo, 
					new Expression[] {
						BaseConstants.ConstantZero,
						this.TextWriterBuffer,
						this.TextWriterPos,
						this.Size }));
			// Pos ends exactly width characters past where it started, ready for the next field.
			expressions.Add(
				Expression.AddAssign(
					this.TextWriterPos, this.Size));
		}
		/// <summary>
		/// Fills the writer's char buffer from ConstantChars. The counts are in bytes, two per
		/// char, because the block copy works on bytes.
		/// </summary>
		public void TextWriterInitBufer(ICollection<Expression> expressions, bool check = true)
		{
			if (!check)
			{
				// Unchecked form: overwrites the whole buffer, charLen chars or charLen*2 bytes.
				expressions.Add(
					Expression.Call(
						BaseConstants.BufferInternalBlockCopy, BaseConstants.ConstantChars, 
						BaseConstants.ConstantZero, this.TextWriterBuffer, 
						BaseConstants.ConstantZero, Multiply(this.TextWriterLen, 2)));
			}
			else
			{
				// Checked form skips the first 16 chars, which is byte offset 32. Example: charLen
				// 1024 copies (1024-16)*2 = 2016 bytes.
				var copy = Expression.Call(
						BaseConstants.BufferInternalBlockCopy, BaseConstants.ConstantChars, 
						BaseConstants.ConstantZero, this.TextWriterBuffer, 
						BaseConstants.Constant(32),
						Multiply(Subtract(this.TextWriterLen, BaseConstants.Constant(16)), 2));
				// The refill happens only when Pos equals 16, so it runs when the writer holds
				// exactly 16 chars.
				expressions.Add(IfThen(Equal(this.TextWriterPos, BaseConstants.Constant(16)), copy));
			}
		}
		public void TextWriterFlush(ICollection<Expression> expressions, bool check = true)
		{
			// Calls StreamWriter's two-bool Flush overload by name, with both arguments false.
			var flush = Expression.Call(this.TextWriter, "Flush", null,
					new[] { BaseConstants.ConstantFalse, BaseConstants.ConstantFalse });
			if (!check)
			{
				expressions.Add(flush);
			}
			else
			{
				// Flushes only once Pos passes 80% of the buffer. Example: charLen 1024 gives
				// (int)819.2 = 819, so a flush occurs when Pos is 820 or more.
				expressions.Add(IfThen(
					Expression.GreaterThan(this.TextWriterPos,
						Convert<int>(Multiply(this.TextWriterLen, Expression.Constant(0.8)))),
					flush));
			}
		}
		public ParameterExpression String
		{
			get
			{
				return this._string ?? 
					(this._string = Expression.Parameter(typeof(string), "String"));
			}
		}
		/// <summary>
		/// Headers and Parse are ordinary builders kept alongside the tree and are not part of any
		/// expression.
		/// </summary>
		public StringBuilder Headers
		{
			get
			{
				return this._headers ?? (this._headers = new StringBuilder());
			}
			set
			{
				this._headers = value;
			}
		}
		public StringBuilder Parse
		{
			get
			{
				return this._parse ?? (this._parse = new StringBuilder());
			}
			set
			{
				this._parse = value;
			}
		}
		/// <summary>
		/// SubEntity, Function and Left are set by callers. Function is also replaced by every
		/// AddReCall.
		/// </summary>
		public ParameterExpression SubEntity { get; set; }
		public ParameterExpression Function { get; set; }
		public Expression Left { get; set; }
		/// <summary>
		/// SubEntity must already be assigned; it receives the current Entity parameter.
		/// </summary>
		public Expression InitSubEntity()
		{
			return Assign(this.SubEntity, this.Entity);
		}
		
		/// <summary>
		/// Starts from the caller's non-null variables, then adds each lazily created local whose
		/// backing field is set. Start, Bytes, Entity, Type, StringBuilder and TextWriter are never
		/// added here, so whoever uses them must declare them some other way.
		/// </summary>
		public IList<ParameterExpression> GetVariables(params ParameterExpression[] variables)
		{
			return new List<ParameterExpression>(
				variables.Where(o => o != null))
				.AddNotNull(this._random)
				.AddNotNull(this._shift)
				.AddNotNull(this._size)
				.AddNotNull(this._maskSize)
				.AddNotNull(this._index)
				.AddNotNull(this._length)
				.AddNotNull(this._ticks)
				.AddNotNull(this._types)
				.AddNotNull(this._string)
				.AddNotNull(this._labelState)
				.AddNotNull(this._labelStack)
				.AddNotNull(this._entityState)
				.AddNotNull(this._entityStack)
				.AddNotNull(this._startState)
				.AddNotNull(this._startStack)
				.AddNotNull(this._indexState)
				.AddNotNull(this._indexStack)
				.AddNotNull(this._lengthState)
				.AddNotNull(this._lengthStack)
				.AddNotNull(this.Function);
		}
		#endregion
		#region Body

		public bool Debug { get; set; }
		public bool Unsafe { get; set; }
		public bool UseEmit { get; set; }
		public Mapping Mapping { get; set; }
		public readonly IList<Expression> Expressions = new List<Expression>();
		/// <summary>
		/// Appends one expression to the shared body and returns the list so calls can be chained.
		/// </summary>
		public IList<Expression> Tap(Expression expression)
		{
			this.Expressions.Add(expression);
			return this.Expressions;
		}
		public IList<Expression> TapAssign(Expression left, Expression right)
		{
			return Tap(Assign(left, right));
		}
		/// <summary>
		/// A null collection adds nothing. Otherwise every distinct, non-null type becomes a
		/// Types.Add(constant) call, in the collection's order.
		/// </summary>
		public IList<Expression> FillTypes(IList<Expression> expressions, ICollection<Type> types = null)
		{
			if (types == null)
				return expressions;
			foreach (var type in types.Distinct().Where(o => o != null).Select((t, i) => new { t, i }))
			{
				expressions.Add(
					Expression.Call(this.Types, "Add", null, Expression.Constant(type.t)));
			}
			return expressions;
		}
		public IList<Expression> FillTypes(ICollection<Type> types = null)
		{
			return FillTypes(this.Expressions, types);
		}
		/// <summary>
		/// Wraps the accumulated body in one block with the variables gathered by GetVariables.
		/// Call it only after all expressions are added, because variables created later would be
		/// missing.
		/// </summary>
		public Expression GetBlock(params ParameterExpression[] variables)
		{
			return Expression.Block(this.GetVariables(variables), this.Expressions);
		}
		public ParameterExpression MaskSize
		{
			get
			{
				return this._maskSize ?? 
					(this._maskSize = Expression.Parameter(typeof(int), "MaskSize"));
			}
		}
		public BitMask BitMask { get; set; }
		/// <summary>
		/// A fieldCount of 0 clears BitMask. The type check on the entity runs after BitMask is
		/// assigned, so a failing check leaves the new mask in place before throwing.
		/// </summary>
		public void SetBitMask(int fieldCount = 0, bool writeFullMask = false, Expression entity = null)
		{
			this.BitMask = fieldCount == 0 ? null : new BitMask(fieldCount, writeFullMask, entity);
			if (entity != null && !MaskManager.CheckCode(entity.Type))
				throw new Exception("Ошибка в маске типа:" + entity.Type);
		}
		#endregion
		#region Methods
		/// <summary>
		/// Builds a dynamic assembly, a module, a public type and a static method whose IL
		/// generator is exposed as Il. The RunAndSave mode and the log-folder directory are used
		/// only while UseEmit holds after the assembly-name check.
		/// </summary>
		public ParameterManager(bool debug = false, string assemblyName = null)
		{
			this.Debug = debug;
			this.Unsafe = false;
			this.UseEmit = false;


			this._assemblyName = assemblyName;

			this.UseEmit = this.UseEmit && !string.IsNullOrEmpty(this._assemblyName);

			var code =
				 this.UseEmit ?
				 Path.Combine(Logger.Instace.LogPath, "Assemblies") : null;

			var mode = this.UseEmit ? AssemblyBuilderAccess.RunAndSave : AssemblyBuilderAccess.Run;

			if (this.UseEmit && !string.IsNullOrEmpty(code))
				Directory.CreateDirectory(code);
			var name = new AssemblyName("Assembly");
			var host = AppDomain.CurrentDomain.DefineDynamicAssembly(name, mode, code);
			var module = string.IsNullOrEmpty(assemblyName) || !UseEmit ?
					host.DefineDynamicModule("Module") :
				host.DefineDynamicModule("Module", assemblyName);
			this._ilType = module.DefineType("Type", TypeAttributes.Public);
			this._methodBuilder = 
				this._ilType.DefineMethod("Il", 
				MethodAttributes.Public | MethodAttributes.Static);
			// The type builder is kept only when emitting, and DumpIl does nothing while it is
			// null.
			this._ilType = this.UseEmit ? this._ilType : null;
			
			this.Il = this._methodBuilder.GetILGenerator();
		}
		/// <summary>
		/// Resume labels in creation order. Their positions set the case values in GetSwitch.
		/// </summary>
		private readonly List<LabelExpression> _labels = new List<LabelExpression>();
		public MemberExpression GetMember(string memberName, ParameterExpression entity)
		{
			return NetProtocol.Converting.BaseOperators.GetMember(memberName, entity);
		}
		public MemberExpression GetMember(string memberName)
		{
			return this.GetMember(memberName, this.SubEntity);
		}

		/// <summary>
		/// Example: with no Shift variable and Position 3 the result is the constant 3. With Shift
		/// and Position 0 it is Shift, and with Shift and Position 3 it is Shift + 3.
		/// </summary>
		public Expression GetShift()
		{
			return this._shift != null ?
				(this.Position == 0 ?
				this._shift : 
				Add(this._shift, BaseConstants.Constant(this.Position)))
				:  BaseConstants.Constant(this.Position);
		}
		public Expression SetByte(Expression shift, Expression value)
		{
			return Assign(
				Expression.ArrayAccess(this.Bytes, shift), value);
		}
		/// <summary>
		/// The offset is taken before Position is raised, so consecutive calls address consecutive
		/// bytes.
		/// </summary>
		public Expression SetByte(Expression value)
		{
			var result = this.SetByte(this.GetShift(), Convert<byte>(value));
			++this.Position;
			return result;
		}
		/// <summary>
		/// Writes width bytes little-endian. Example: width 2 and value 0x1234 store 0x34 and then
		/// 0x12, since each shifted value is cut to its low byte.
		/// </summary>
		public void SetValue(IList<Expression> expressions, Expression member, int width)
		{
			for (int i = 0; i < width; ++i)
				expressions.Add(
					this.SetByte(
					RightShift(member, BaseConstants.Constant(i * 8))));
		}
		public Expression ClearByte()
		{
			return this.SetByte(BaseConstants.ConstantZero);
		}
		public Expression GetByte()
		{
			var result = Expression.ArrayAccess(this.Bytes, this.GetShift());
			++this.Position;
			return result;
		}
		/// <summary>
		/// Reads width bytes little-endian and moves Position by width. Example: bytes 0x34, 0x12
		/// give 0x34 + (0x12 &lt;&lt; 8) = 0x1234.
		/// </summary>
		public Expression GetValue(Type type, int width)
		{
			Expression result = Convert(this.GetByte(), type);
			for (int i = 1; i < width; ++i)
				result = Add(result, Expression.LeftShift(
					Convert(this.GetByte(), type), BaseConstants.Constant(i * 8)));
			return result;
		}
		public Expression GetValue<TValue>(int width)
		{
			return this.GetValue(typeof(TValue), width);
		}
		public bool HasLabel { get; private set; }
		public int LabelType { get; private set; }
		/// <summary>
		/// A type of 0 returns false and leaves HasLabel unchanged.
		/// </summary>
		public bool InitLabels(int type)
		{
			if ((this.LabelType = type) == 0)
			{
				return false;
			}
			// Reading LabelState creates the variable, so HasLabel becomes true here and
			// GetVariables will declare LabelState.
			this.HasLabel = this.LabelState != null;
			return true;
		}
		public ParameterExpression LabelState
		{
			get
			{
				return this._labelState ??
						(this._labelState = Expression.Parameter(typeof(int), "LabelState"));
			}
		}
		public ParameterExpression LabelStack
		{
			get
			{
				return this._labelStack ??
					(this._labelStack = Expression.Parameter(typeof(Stack<int>), "LabelStack"));
			}
		}
		/// <summary>
		/// Each State/Stack pair holds a current value of that type and a stack for it.
		/// GetVariables declares each one only once it has been read.
		/// </summary>
		public ParameterExpression EntityState
		{
			get
			{
				return this._entityState ??
						(this._entityState = Expression.Parameter(typeof(T), "EntityState"));
			}
		}
		public ParameterExpression EntityStack
		{
			get
			{
				return this._entityStack ??
					(this._entityStack = Expression.Parameter(typeof(Stack<T>), "EntityStack"));
			}
		}

		public ParameterExpression StartState
		{
			get
			{
				return this._startState ??
						(this._startState = Expression.Parameter(typeof(int), "startState"));
			}
		}
		public ParameterExpression StartStack
		{
			get
			{
				return this._startStack ??
					(this._startStack = Expression.Parameter(typeof(Stack<int>), "startStack"));
			}
		}

		public ParameterExpression IndexState
		{
			get
			{
				return this._indexState ??
						(this._indexState = Expression.Parameter(typeof(int), "indexState"));
			}
		}
		public ParameterExpression IndexStack
		{
			get
			{
				return this._indexStack ??
					(this._indexStack = Expression.Parameter(typeof(Stack<int>), "indexStack"));
			}
		}


		public ParameterExpression LengthState
		{
			get
			{
				return this._lengthState ??
						(this._lengthState = Expression.Parameter(typeof(int), "lengthState"));
			}
		}
		public ParameterExpression LengthStack
		{
			get
			{
				return this._lengthStack ??
					(this._lengthStack = Expression.Parameter(typeof(Stack<int>), "lengthStack"));
			}
		}

		/// <summary>
		/// Top and Bottom are not stored in _labels, so GetSwitch never jumps to them.
		/// </summary>
		public LabelExpression LabelTop
		{
			get
			{
				return this._labelTop ??
					(this._labelTop = Expression.Label(Expression.Label("Top")));
			}
		}
		public LabelExpression LabelBottom
		{
			get
			{
				return this._labelBottom ??
					(this._labelBottom = Expression.Label(Expression.Label("Bottom")));
			}
		}
		/// <summary>
		/// Each call adds a new label, even for a name used before, and so adds a new switch case.
		/// </summary>
		public LabelExpression GetLabel(string name)
		{
			LabelExpression result;
			this._labels.Add(result = Expression.Label(Expression.Label(name)));

			return result;
		}
		/// <summary>
		/// Read this right after GetLabel to get that label's case value. Example: after the first
		/// label it is 2, after the second it is 3.
		/// </summary>
		public ConstantExpression LabelNumber
		{
			get
			{
				return BaseConstants.Constant(this._labels.Count + 1);
			}
		}
		/// <summary>
		/// Jumps on LabelState to the stored labels. Without labels it returns an empty expression.
		/// </summary>
		public Expression GetSwitch(Expression defaultBody = null)
		{
			if (this._labels.Count == 0)
			{
				return Expression.Empty();
			}

			var array = new SwitchCase[this._labels.Count];
			int i = 0;
			foreach (var label in this._labels)
			{
				// array[i++] is evaluated before the case value, so the first label matches 2 and
				// the second 3. LabelState values 0 and 1 fall to defaultBody, or do nothing when
				// there is none.
				array[i++] = Expression.SwitchCase(
					Expression.Goto(label.Target), 
					BaseConstants.Constant(i + 1));
			}

			return defaultBody != null ?
			Expression.Switch(this.LabelState, defaultBody, array) :
			Expression.Switch(this.LabelState, array);
		}
		public ILGenerator Il { get; private set; }

		/// <summary>
		/// Does work only when the type builder was kept. It saves the assemblies, compiles the
		/// expression into a static method of that type and logs any exception. The result is null
		/// on every path.
		/// </summary>
		internal TFunc DumpIl<TFunc>(Expression<TFunc> expression)
			where TFunc : class
		{
			if (this._ilType != null)
			{
				try
				{
					var assemblyBuilder = ((AssemblyBuilder)GetModule(false).Assembly);
					assemblyBuilder.Save("CreateType.dll");
					this.Il.Emit(OpCodes.Ldc_I4, Environment.TickCount);
					this.Il.Emit(OpCodes.Ldloc_0);
					this.Il.Emit(OpCodes.Ldloc_0);
					this.Il.Emit(OpCodes.Add);
					this.Il.Emit(OpCodes.Stloc_0);
					this.Il.Emit(OpCodes.Ret);
					// For Read<object>, the Il method is given an object return and (byte[], ref
					// int) parameters before the type is created.
					if (typeof(TFunc) == typeof(Read<object>))
					{
						this._methodBuilder.SetReturnType(typeof(object));
						this._methodBuilder.SetParameters(new[] { typeof(byte[]), typeof(int).MakeByRefType() });
					}

					var methodBuilder =
						this._ilType.DefineMethod("Expression",
						MethodAttributes.Public | MethodAttributes.Static);
					expression.CompileToMethod(methodBuilder);
					this._ilType.CreateType();
					((AssemblyBuilder)this._ilType.Assembly).Save(this._assemblyName);
					GetModule(true);
				}
				catch (Exception exception)
				{
					Logger.Instace.AddInfo(exception.ToString(), "Exception");
				}
			}
			return null;
		}
		#region AddCall

		/// <summary>
		/// Appends code that gets a converter for the runtime Type from convertBuilder.Get{name}
		/// and invokes it. A null setFunc adds nothing.
		/// </summary>
		public void AddReCall<TFunc>(IConvertBuilder<T> convertBuilder,  Action<TFunc> setFunc, 
			ICollection<Type> types, string name, int labelType,
			List<Expression> typeExpressions, LabelTarget exit)
		{
			if (setFunc == null)
				return;

			// With JumpOnNull, creating and filling Types goes into typeExpressions and runs only
			// while Types is null. Otherwise it goes straight into the shared body.
			var 
				expressions =
				(labelType == (int)ExitCaseType.JumpOnNull) ?
				typeExpressions : this.Expressions;
			expressions.Add(Ctor(this.Types));
			this.FillTypes(expressions, types);

			var addType = Expression.Call(this.Types, 
				"Add", null, this.Type);
			// Replaces Function, so GetVariables declares only the variable from the latest call.
			this.Function = Expression.Parameter(typeof(TFunc), string.Concat(name, "T"));
			var constant = Expression.Constant(setFunc, typeof(Action<TFunc>));
			var call = Assign(this.Function, Expression.Call(
				Expression.Constant(convertBuilder),
				string.Concat("Get", name), null, constant, this.Types));
			// With JumpOnNull, Get{name} runs only when Type is not yet in Types, and each type is
			// added before its converter is requested.
			if (labelType == (int)ExitCaseType.JumpOnNull)
			{
				this.Tap(IfNull(this.Types, Block(expressions)));
				this.Tap(IfThen(Expression.Not(
					Expression.Call(this.Types, "Contains", null, this.Type)),
					Expression.Block(addType, call)));
			}
			else
			{
				this.Tap(addType);
				this.Tap(call);
			}

			// The invocation depends on the delegate type. If setFunc matches none of these types,
			// no invocation is added.
			if (setFunc is Action<Fill<T>>)
			{
				var invoker = Expression.Invoke(this.Function, this.Entity, this.Type);
				this.Tap(Expression.Return(exit, invoker));
			}
			else
				if (setFunc is Action<Copy<T>>)
				{
					var invoker = Expression.Invoke(this.Function,
						this.Entity, this.SubEntity, this.Type); 
					this.Tap(Expression.Return(exit, invoker));
				}
				else
			if (setFunc is Action<NetProtocol.Delegates.Equals<T>>)
			{
				var invoker = Expression.Invoke(this.Function,
					this.Entity, this.SubEntity, this.Type);
				this.Tap(Expression.Return(exit, invoker));
			}
			else
			if (setFunc is Action<NetProtocol.Delegates.SizeOf<T>>)
			{
				var invoker = Expression.Invoke(this.Function,
					this.Entity, this.Type);
				// With labels the sizes are added into Size. Without labels the result is returned
				// at once.
				this.Tap(this.HasLabel ? AddAssign(this.Size, invoker) : Expression.Return(exit, invoker));
			}
			else
			if (setFunc is Action<Write<T>>)
			{
				this.Tap(Expression.Invoke(this.Function,
					this.Entity, this.Bytes, this.Start, this.Type));
				// With labels, a LabelState of 0 returns; any other value copies the by-ref Start
				// back into Shift. Without labels the code returns right after the call.
				this.Tap(this.HasLabel ?
					IfThen(Equal(this.LabelState, 
						BaseConstants.ConstantZero), Expression.Return(exit), 
						Assign(this.Shift, this.Start)) :
						Expression.Return(exit));
			}
			else
			if (setFunc is Action<Read<T>>)
			{
				var invoker = Expression.Invoke(this.Function,
					this.Bytes, this.Start);
				// With labels the read entity is stored in Entity so the code can go on. Without
				// labels it is returned.
				this.Tap(this.HasLabel ? 
					Assign(this.Entity, invoker) :
					Expression.Return(exit, invoker));
			}
		}
		#endregion
		/// <summary>
		/// Backing fields for the lazy getters. Each stays null until its property is first read,
		/// and GetVariables relies on that.
		/// </summary>
		private ParameterExpression _random;
		private ParameterExpression _start;
		private ParameterExpression _bytes;
		private ParameterExpression _shift;
		private ParameterExpression _size;
		private ParameterExpression _index;
		private ParameterExpression _length;
		private ParameterExpression _ticks;
		private ParameterExpression _entity;
		private ParameterExpression _type;
		private ParameterExpression _types;
		private ParameterExpression _stringBuilder;
		private ParameterExpression _textWriter;
		private MemberExpression _textWriterPos;
		private MemberExpression _textWriterLen;
		private MemberExpression _textWriterBuffer;
		private MemberExpression _textWriterStreamPosition;
		private ParameterExpression _string;
		private StringBuilder _headers;
		private StringBuilder _parse;
		private ParameterExpression _maskSize;
		private ParameterExpression _labelState;
		private ParameterExpression _labelStack;
		private ParameterExpression _entityState;
		private ParameterExpression _entityStack;
		private ParameterExpression _startState;
		private ParameterExpression _startStack;
		private ParameterExpression _indexState;
		private ParameterExpression _indexStack;
		private ParameterExpression _lengthState;
		private ParameterExpression _lengthStack;
		private LabelExpression _labelTop;
		private LabelExpression _labelBottom;
		private readonly String _assemblyName;
		private readonly TypeBuilder _ilType;

		private readonly MethodBuilder _methodBuilder;

		#endregion
	}
	#endregion
}
