/*
 * Walks an HTML string one item at a time. Each GetNext call clears the current item, then reads
 * from Position: a text run up to the next '<', or a tag item when Position sits on '<'. A text
 * item moves Position to that '<' or to the end of the string. Once Position reaches the end,
 * GetNext returns null.
 */
using System;

namespace GalreNex.Web
{
    public class HtmlItem
    {
        public EHtmlItemType Type { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class HtmlVisitor
    {
        private string _data;
        /// <summary>
        /// The search start for the next '&lt;'. EnsureCurrent sets it one past Position, and
        /// afterwards it holds the found index or -1.
        /// </summary>
        private int _pos = 0;
        private int _last = 0;
        private HtmlItem _current;

        public HtmlVisitor(string html)
        {
            _data = html;
        }

        public string Html
        {
            get { return _data; }
        }

        public int Position
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public char CurrentChar
        {
            // Throws IndexOutOfRangeException at or past the end of the string; Begin checks the
            // range before reading it.
            get { return _data[_pos]; }
        }

        public HtmlItem Current
        {
            get { return _current; }
        }

        private void EnsureCurrent()
        {
            if (_current == null)
            {
                _last = _pos + 1;
                _current = new HtmlItem();
            }
        }

        private void Tags()
        {
            EnsureCurrent();
        }

        private void Texts()
        {
            EnsureCurrent();
            Current.Type = EHtmlItemType.Text;
            // For "ab<p>" read from Position 0, the search starts at 1 and finds '<' at 2, so
            // Value becomes "ab" and Position becomes 2.
            _last = _data.IndexOfAny(new char[] { '<' }, _last);
            if (_last >= 0)
                Current.Value = _data.Substring(_pos, _last - _pos);
            else
                // ultimo
                Current.Value = _data.Substring(_pos);
            _pos = _last >= 0 ? _last : _data.Length;
        }

        private void Const()
        {
        }

        private void Begin()
        {
            _current = null;
            if (_pos < _data.Length)
            {
                if (CurrentChar == '<')
                    Tags();
                else
                    Texts();
                
            }
        }

        public HtmlItem GetNext()
        {
            Begin();
            return Current;
        }
    }
}
