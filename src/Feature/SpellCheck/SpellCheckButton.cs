/*
 * Adapts a WPF Button to the ISpellCheckButton interface, so spell-check code can enable or
 * disable it and hand over a click handler, which is only stored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MonetData.SpellCheck;

namespace PAShell.Feature.SpellCheck
{
    public class SpellCheckButton : ISpellCheckButton
    {
        private Button _button;
        private EventHandler _handler;
        public SpellCheckButton(Button button)
        {
            _button = button;
        }

        public void SetEnable(bool enabled)
        {
            _button.IsEnabled = enabled;
        }

        public void BindClickEvent(EventHandler handler)
        {
            _handler = handler;
        }
    }
}
