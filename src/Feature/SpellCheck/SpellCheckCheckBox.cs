/*
 * Adapts a WPF CheckBox to the ISpellCheckCheckBox interface. It maps setting and reading the
 * check state onto IsChecked, and it keeps the handler passed to BindClickEvent.
 */
using System;
using System.Windows.Controls;
using MonetData.SpellCheck;

namespace PAShell.Feature.SpellCheck
{
    public class SpellCheckCheckBox : ISpellCheckCheckBox
    {
        private CheckBox _checkBox;
        /// <summary>
        /// Holds the handler from the latest BindClickEvent call; each call replaces the previous
        /// one.
        /// </summary>
        private EventHandler _handler;

        public SpellCheckCheckBox(CheckBox checkBox)
        {
            _checkBox = checkBox;
        }

        #region ISpellCheckCheckBox 成员

        public void SetCheck(bool bCheck)
        {
            _checkBox.IsChecked = bCheck;
        }

        public bool GetCheck()
        {
            // A null (indeterminate) state reads as unchecked, so callers always get a plain bool.
            if(_checkBox.IsChecked == null)
            {
                return false;
            }
            return (bool)_checkBox.IsChecked;
        }

        public void BindClickEvent(EventHandler handler)
        {
            _handler = handler;
        }

        #endregion
    }
}
