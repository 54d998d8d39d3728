/*
 * Wraps one script's name, source text, compiled object and category, and registers the script
 * with a library by group. Description and Group are read lazily from the compiled object while
 * their fields are null. When no compiled object is attached, they fall back to an empty string.
 * Setting Group moves the item between groups in the library passed to the constructor, so that
 * library must be non-null before the setter runs.
 */
using System;

using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;

namespace TA.Script
{
    public class ScriptItem : IScriptItem
    {
        #region class fields
        protected string _source;
        protected TorlafenScript _binary;
        protected string _name;
        protected ScriptCategory _category;
        public string _description;

        private IScriptLibrary _library;
        public string _group;
        #endregion
        #region class properties
        public string Compiled { get; set; }
        public string Source
        {
            get { return _source; }
            set { SetSource(value); }
        }
        public TorlafenScript Binary
        {
            get { return _binary; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Once cached, even an empty string is never read again from the binary. Assigning null
        /// makes the next read fetch the value anew.
        /// </summary>
        public string Description
        {
            get
            {
                if (_description == null)
                    _description = (_binary != null) ? _binary.GetDescription() : string.Empty;
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        public string Group
        {
            get
            {
                if (_group == null)
                    _group = (_binary != null) ? _binary.GetGroup() : string.Empty;
                return _group;
            }
            set { SetGroup(value); }
        }

        /// <summary>
        /// Equal values return early, so a repeated assignment does no library work. Otherwise the
        /// item leaves its old group before joining the new one. If the group was never read or
        /// set, the old group passed for removal is null.
        /// </summary>
        private void SetGroup(string value)
        {
            if (_group == value) return;

            _library.RemoveGroup(this, _group);
            _group = value;
            _library.AddGroup(this, _group);
        }

        public GetValueEditorHandler GetValueEditor { get; set; }
        public GetValueEditorValueHandler GetValueEditorValue { get; set; }



        #endregion

        public DateTime CreatedTime = DateTime.Now;

        public ScriptItem(string name, string source, TorlafenScript binary, ScriptCategory category, IScriptLibrary library)
        {
            _name = name;
            _source = source;
            _binary = binary;
            _category = category;

            _library = library;
        }

        #region IScriptItem

        /// <summary>
        /// False when no compiled object is attached; otherwise the binary's HasAssebmly flag
        /// decides.
        /// </summary>
        public bool IsCompiled
        {
            get
            {
                if (_binary == null)
                    return false;
                return _binary.HasAssebmly;
            }
        }

        public ScriptCategory Category
        {
            get { return _category; }
        }
        private void SetBinary(TorlafenScript value)
        {
            if (!ReferenceEquals(_binary, value))
                _binary = value;
        }

        protected virtual void SetSource(string value)
        {
            if (_source != value)
            {
                _source = value;
            }
        }

        public override string ToString()
        {
            return _name;
        }

        public virtual void ParseFromString(string source)
        {
        }

        #endregion
    }
}
