/*
 * Adapts a WPF ListBox to the ISpellCheckListBox interface, so spell-check code can clear it, fill
 * it with suggestion strings, select an entry and read the selected text without touching WPF
 * types.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MonetData.SpellCheck;

namespace PAShell.Feature.SpellCheck
{
    public class SpellCheckListBox : ISpellCheckListBox
    {
        private ListBox _listBox;
        private EventHandler _dbClickHandler;
        private EventHandler _selectHandler;
        public SpellCheckListBox(ListBox listBox)
        {
            _listBox = listBox;
        }

        /// <summary>
        /// Returns an empty string, never null, when nothing is selected; otherwise returns the
        /// selected item's ToString text.
        /// </summary>
        public string GetSelectionText()
        {
            string str = "";
            if (_listBox.SelectedItem != null)
            {
                str = _listBox.SelectedItem.ToString();
            }
            return str;
        }

        public void ResetContent()
        {
            _listBox.Items.Clear();
        }

        public void AddString(string str)
        {
            _listBox.Items.Add(str);
        }

        public void SetCurSel(int sel)
        {
            _listBox.SelectedIndex = sel;
        }

        /// <summary>
        /// Keeps the handler in a field, replacing any handler bound earlier; the list box's own
        /// events are not subscribed here.
        /// </summary>
        public void BindDbClickEvent(EventHandler handler)
        {
            _dbClickHandler = handler;
        }

        public void BindSelectEvent(EventHandler handler)
        {
            _selectHandler = handler;
        }
    }
}
