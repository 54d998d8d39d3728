/*
 * Describes an indicator-type script whose source, binary and temporary paths come from its name
 * and the indicator folders and extensions. Build turns the loaded assembly into a
 * ScriptedIndicator using mock sound and message managers.
 */
using System;
using System.Reflection;
using Core;
using TA.Script;

namespace GUI
{
    public class TorlafenScriptIndicator : TorlafenScript
    {
        /// <summary>
        /// Result of the last Build; null until an assembly is set and Build runs.
        /// </summary>
        public ScriptedIndicator Example = null;

        public TorlafenScriptIndicator()
            : base()
        {
            CodeType = ScriptedCodeType.Indicator;
        }

        public TorlafenScriptIndicator(string name, string src, Assembly assembly)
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
            return ScriptCompiler.GetUserIndicatorQualifiedName(Name);
        }

        /// <summary>
        /// Without an assembly it returns the previous Example. The cast gives null if the created
        /// object is not a ScriptedIndicator.
        /// </summary>
        public override IScriptedCode Build()
        {
            if (Assembly != null)
                Example = ScriptCompiler.CreateInstance(this, null, new MockSoundManager(), new MockMessagesManager()) as ScriptedIndicator;
            return Example;
        }

        /// <summary>
        /// Paths are updated before Name changes, because each replacement searches for the old
        /// name.
        /// </summary>
        public override void Rename(string name)
        {
            SourcePath = SourcePath.Replace(Name + ScriptPaths.IndicatorSourceExtension, name + ScriptPaths.IndicatorSourceExtension);
            BinaryPath = BinaryPath.Replace(Name + ScriptPaths.IndicatorBinaryExtension, name + ScriptPaths.IndicatorBinaryExtension);
            TemporaryPath = TemporaryPath.Replace(Name + ".tmp", name + ".tmp");
            Name = name;
        }

        /// <summary>
        /// Returns false for empty source, though SourcePath is set even then.
        /// </summary>
        public override bool LoadSource(string path)
        {
            SourcePath = path;
            Source = ScriptLibrary.LoadScript(path);
            return Source != string.Empty;
        }
    }
}
