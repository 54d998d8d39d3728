using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using SELRABEX.Common.DataStructures;
using Core;
using Core.Extensions;

namespace TA.Script
{
    /// <summary>
    /// Base for a user script: source text, compiled assembly and metadata. Most virtual members
    /// are no-ops here and return empty defaults.
    /// </summary>
    public abstract class TorlafenScript
    {
        public ScriptedCodeType CodeType;
        protected string _description;
        protected string _group;
        /// <summary>
        /// Nothing in this class assigns it, so ShortName returns "" unless a subclass overrides
        /// it.
        /// </summary>
        private string _ShortName = "";
        protected string _source;

        protected Assembly _Assembly;

        public string Name { get; set; }

        public string NameWithNamespace
        {
            get
            {
                // A Name of "Foo" gives UsersNamespace + ".Foo"; a null Name concatenates as empty
                // and leaves a trailing dot.
                return ScriptedCode.UsersNamespace + "." + Name;
            }
        }

        public string SourcePath { get; set; }

        public string Source
        {
            get { return _source; }
            set { SetSource(value); }
        }

        void SetSource(string value)
        {
            _source = value;
            // The group is searched only inside the extracted header block, not the whole source,
            // so an "Algorithm = ...;" line outside the header is ignored.
            var descBlock = ScriptAnalyzer.ExtractBlock(value, "/**", "**/");
            _description = ScriptAnalyzer.ExtractDescriptionBlock(descBlock);
            _group = ScriptAnalyzer.ExtractBlock(descBlock, "Algorithm = ", ";");
        }

        public DateTime SourceChanged { get; set; }

        public string BinaryPath { get; set; }

        public bool HasAssebmly
        {
            get
            {
                // Turns true only once the Assembly setter gets a non-null value; that setter does
                // not update AssemblyChanged.
                return _Assembly != null;
            }
        }

        public Assembly Assembly
        {
            get
            {
                return _Assembly;
            }
            set
            {
                _Assembly = value;
            }
        }

        public DateTime AssemblyChanged { get; set; }

        public string TemporaryPath { get; set; }

        public abstract string GetClassName();

        public virtual bool LoadSource(string path)
        {
            // Does not read the path; it only reports whether source is already set. A null source
            // also counts as loaded.
            return Source != string.Empty;
        }

        public virtual void Rename(string name) { }

        public virtual IScriptedCode Build()
        {
            return null;
        }

        public IEditorForm Editor { get; set; }

        public virtual void Prepare(ScriptedCode code)
        {

        }

        public virtual ScriptedCode CreateObject(ISoundManager soundManager, IMessagesManager messagesManager)
        {
            return null;
        }

        public virtual string ShortName { get { return _ShortName; } }

        public virtual string GetDescription()
        {
            return _description;
        }

        public virtual string GetGroup()
        {
            return _group;
        }

        public virtual void DoInitialize() { }

        /// <summary>
        /// Ignores name and always returns the given default.
        /// </summary>
        public virtual T GetPropVal<T>(string name, T defaultValue)
        {
            return defaultValue;
        }

        public string ClassName
        {
            get
            {
                return GetClassName();
            }
        }
    }
}
