using System;
using System.IO;

namespace GUI
{
    /// <summary>
    /// A script's source file and its compiled binary (null when there is none), with their write
    /// times as ScriptLibrary compares them with the loaded script's: a missing file has
    /// DateTime.MinValue, as a script without a source or an assembly has.
    /// </summary>
    public class SourceBinaryPair
    {
        public SourceBinaryPair(string source, string binary)
        {
            Source = source;
            Binary = binary;
            SourceChanged = source != null && File.Exists(source) ? File.GetLastWriteTime(source) : DateTime.MinValue;
            BinaryChanged = binary != null && File.Exists(binary) ? File.GetLastWriteTime(binary) : DateTime.MinValue;
        }

        public string Source { get; private set; }
        public string Binary { get; private set; }
        public DateTime SourceChanged { get; private set; }
        public DateTime BinaryChanged { get; private set; }
    }
}
