#region Using directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;
using TA.Script;

#endregion

namespace MTS.Saving
{
    /// <summary>
    /// Reads values back from the ';' text that MyBWriter produced, not from the underlying empty
    /// stream; every read consumes the next token in order.
    /// </summary>
    public class MyBReader : BinaryReaderNullable
    {
        Queue<string> objects = new Queue<string>();

        public MyBReader(string str)
            : base(new System.IO.MemoryStream())
        {
            // Empty tokens are kept, so an empty string value written by MyBWriter keeps its place.
            string[] strs = str.Length == 0 ? new string[0] : str.Split(new[] { ';' }, StringSplitOptions.None);
            objects = new Queue<string>(strs);
        }

        public override int PeekChar()
        {
            // Returns -1 once the queue is empty, standing in for the end-of-stream signal of
            // BinaryReader.
            return objects.Count - 1;
        }

        public override bool ReadBoolean()
        {
            string str = objects.Dequeue();
            return Convert.ToBoolean(str);
        }
        public override int ReadInt32()
        {
            string str = objects.Dequeue();
            return Convert.ToInt32(str);
        }
        public override string ReadString()
        {
            string str = objects.Dequeue();
            // Undoes MyBWriter's escapes of the separators and of '%' itself.
            return str.Replace("%3B", ";").Replace("%23", "#").Replace("%25", "%");
        }
    }

    public class MyBWriter : BinaryWriterNullable
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        public MyBWriter()
            : base(new System.IO.MemoryStream())
        {
        }

        public override void Write(string value)
        {
            // The separators ';' and '#' (and '%', the escape) inside a value are escaped, so the
            // value stays one token; MyBReader.ReadString undoes it.
            sb.Append(value?.Replace("%", "%25").Replace(";", "%3B").Replace("#", "%23"));
            sb.Append(';');
        }
        public override void Write(int value)
        {
            sb.Append(value);
            sb.Append(';');
        }

        public override void Write(bool value)
        {
            sb.Append(value);
            sb.Append(';');
        }

        public void EndOfObject()
        {
            // Удалить последний, и добавить разделитель между элементами
            if (sb.Length > 0 && sb[sb.Length - 1] == ';') sb.Length--;
            sb.Append('#');
        }

        public string GetResult()
        {
            // Strips the trailing separator, so two objects give "a;1#b;2".
            string res = sb.ToString();
            return res.Length > 0 && (res[res.Length - 1] == '#' || res[res.Length - 1] == ';') ? res.Substring(0, res.Length - 1) : res;
        }
    }
}
