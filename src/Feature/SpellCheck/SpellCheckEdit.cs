/*
 * Adapts a WPF TextBox to ISpellCheckEdit so spell checking can read and replace its text and
 * selection, converting between the interface's begin/end offsets and the TextBox's start/length
 * pair.
 */
using System.Linq;
using MonetData.SpellCheck;
using System.Windows.Controls;

namespace PAShell.Feature.SpellCheck
{
    class SpellCheckEdit : ISpellCheckEdit
    {
        private TextBox _textBox;

        public SpellCheckEdit(TextBox textBox)
        {
            _textBox = textBox;
        }

        public string GetText()
        {
            return _textBox.Text;
        }

        public void SetText(string str)
        {
            _textBox.Text = str;
        }

        public void GetSel(ref int begin, ref int end)
        {
            begin = _textBox.SelectionStart;
            end = begin + _textBox.SelectionLength;
        }

        public void SetSel(int begin, int end)
        {
            // E.g. begin 3 and end 7 select 4 characters starting at offset 3.
            _textBox.Select(begin, end - begin);
        }
    }
}
