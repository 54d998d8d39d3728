/*
 * Keeps a capped, newest-first list of distinct integer symbols and reports each insertion and
 * removal through the Changed event. Add moves a symbol to the front and then trims entries past
 * MaxCount, firing a removal for each dropped one. A new subscriber first receives an addition for
 * every current symbol, so it can build its view without a separate snapshot. Serialize and
 * Deserialize store the list order as Symbol elements with an Id attribute.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace Core
{
    public class MostRecentUsedSymbols : IEnumerable<int>
    {
        public delegate void ChangedEventHandler(object sender, ChangedEventArgs e);
        private ChangedEventHandler _changed;
        public event ChangedEventHandler Changed
        {
            // Replays the current list to the new handler before attaching it, so that handler
            // sees each existing symbol exactly once, front to back.
            add
            {
                foreach (int symbol in _symbols)
                {
                    value(this, new ChangedEventArgs(symbol, true));
                }

                _changed += value;
            }
            remove { _changed -= value; }
        }

        private void FireChanged(bool added, int symbol)
        {
            if (_changed == null)
                return;

            _changed(this, new ChangedEventArgs(symbol, added));
        }

        public void Add(int symbol)
        {
            // Re-adding moves the symbol to the front: with [5,3,8], Add(3) fires (removed, 3),
            // then [3,5,8] fires (added, 3).
            if (_symbols.Remove(symbol))
            {
                FireChanged(false, symbol);
            }

            _symbols.Insert(0, symbol);
            FireChanged(true, symbol);

            TruncateList();
        }

        public void Remove(int symbol)
        {
            if (_symbols.Remove(symbol))
            {
                FireChanged(false, symbol);
            }
        }

        public int MaxCount
        {
            get { return _maxCount; }
            set
            {
                // Lowering the cap trims at once with removal events; raising it restores nothing
                // already dropped.
                _maxCount = value;
                TruncateList();
            }
        }

        public int Count { get { return _symbols.Count; } }

        public bool Contains(int symbol)
        {
            return _symbols.Contains(symbol);
        }

        private int _maxCount = 11;
        private readonly List<int> _symbols = new List<int>();

        private void TruncateList()
        {
            if (_symbols.Count <= _maxCount)
                return;

            // Removals fire while the entries are still in the list: with cap 11 and 13 entries,
            // indices 11 and 12 are reported, then removed.
            for (int i = _maxCount; i < _symbols.Count; i++)
            {
                FireChanged(false, _symbols[i]);
            }

            _symbols.RemoveRange(_maxCount, _symbols.Count - _maxCount);
        }

        public IEnumerator<int> GetEnumerator()
        {
            return _symbols.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _symbols.GetEnumerator();
        }

        public class ChangedEventArgs : EventArgs
        {
            public bool Added { get; private set; }
            public int Symbol { get; private set; }
            internal ChangedEventArgs(int symbol, bool added)
            {
                Added = added;
                Symbol = symbol;
            }
        }

        public string Serialize()
        {
            StringBuilder content = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(content, new XmlWriterSettings() { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Content");
                foreach (int symbol in _symbols)
                {
                    writer.WriteStartElement("Symbol");
                    writer.WriteAttributeString("Id", symbol.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            return content.ToString();
        }

        public void Deserialize(string content)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(content);

            // Clearing fires no removal events, so handlers hear only the additions below.
            _symbols.Clear();

            // Every child node is read in document order, so the saved front-to-back order is
            // restored.
            foreach (XmlNode element in xmlDoc.DocumentElement.ChildNodes)
            {
                _symbols.Add(int.Parse(element.Attributes["Id"].Value));
            }

            foreach (int symbol in _symbols)
            {
                FireChanged(true, symbol);
            }
        }
    }
}
