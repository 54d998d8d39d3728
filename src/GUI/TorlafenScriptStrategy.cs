using System.Reflection;
using Core;
using TA.Script;

namespace GUI
{
    /// <summary>
    /// A user strategy script (.ads source, .adl binary), as TorlafenScriptIndicator is for
    /// indicators. Each robot that runs it gets its own instance from CreateObject.
    /// </summary>
    public class TorlafenScriptStrategy : TorlafenScript
    {
        public ScriptedStrategy Example = null;

        public TorlafenScriptStrategy()
            : base()
        {
            CodeType = ScriptedCodeType.Strategy;
        }

        public TorlafenScriptStrategy(string name, string src, Assembly assembly)
            : this()
        {
            Name = name;
            Source = src;
            Assembly = assembly;
            SourcePath = ScriptPaths.Instance.GetSourcePath(CodeType) + name + ScriptPaths.Instance.GetSourceExtention(CodeType);
            BinaryPath = ScriptPaths.Instance.GetBinaryPath(CodeType) + name + ScriptPaths.Instance.GetBinaryExtention(CodeType);
            TemporaryPath = ScriptPaths.Instance.GetBinaryPath(CodeType) + name + ".tmp";
        }

        public override string GetClassName()
        {
            return ScriptCompiler.GetUserStrategyQualifiedName(Name);
        }

        /// <summary>
        /// Without an assembly nothing is built and the previous Example (maybe null) is returned.
        /// </summary>
        public override IScriptedCode Build()
        {
            if (Assembly != null)
                Example = ScriptCompiler.CreateInstance(this, null, new MockSoundManager(), new MockMessagesManager()) as ScriptedStrategy;
            return Example;
        }

        public override ScriptedCode CreateObject(ISoundManager soundManager, IMessagesManager messagesManager)
        {
            if (Assembly == null)
                return null;
            // Handed out initialized (its inputs and parameters declared), as the compiler does after a build.
            var strategy = ScriptCompiler.CreateInstance(this, null, soundManager, messagesManager) as ScriptedCode;
            strategy?.ProcessInitialization();
            return strategy;
        }

        public override void Rename(string name)
        {
            SourcePath = SourcePath.Replace(Name + ScriptPaths.StrategySourceExtension, name + ScriptPaths.StrategySourceExtension);
            BinaryPath = BinaryPath.Replace(Name + ScriptPaths.StrategyBinaryExtension, name + ScriptPaths.StrategyBinaryExtension);
            TemporaryPath = TemporaryPath.Replace(Name + ".tmp", name + ".tmp");
            Name = name;
        }

        public override bool LoadSource(string path)
        {
            SourcePath = path;
            Source = ScriptLibrary.LoadScript(path);
            return Source != string.Empty;
        }
    }
}
