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
            // Empty tokens are dropped, so an empty string value written by MyBWriter vanishes and
            // shifts all following fields.
            string[] strs = str.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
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
            return Convert.ToString(str);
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
            sb.Append(value);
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
            sb = new System.Text.StringBuilder(sb.ToString().TrimEnd(new[] { ';' }));
            sb.Append('#');
        }

        public string GetResult()
        {
            // Strips trailing separators, so two objects give "a;1#b;2".
            return sb.ToString().TrimEnd(new[] { ';', '#' });
        }
    }
}
