/*
 * Caps how many items a ListBox may have selected. The owner calls DoLimit after a selection
 * change; once the count exceeds the cap, it may show a reminder, then deselects every item past
 * the cap.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using PAShell.CommonWindow;

public class LimitListBoxSelection
{
    private int _maxCount = 0;
    private ListBox _list;
    public LimitListBoxSelection(ListBox lstBox, int maxCount)
    {        
        _list = lstBox;
        _maxCount = maxCount;
        // Binding Ctrl+A to NotACommand means the select-all shortcut in this list does nothing.
        KeyBinding keybinding = new KeyBinding(ApplicationCommands.NotACommand, Key.A, ModifierKeys.Control);
        _list.InputBindings.Add(keybinding);
    }

    /// <summary>
    /// Deselecting items changes the selection again; while this is set, calls made during that
    /// work return at once.
    /// </summary>
    private bool _suspendEvent = false;

    public void DoLimit()
    {
        if (_list.SelectedItems.Count > _maxCount && !_suspendEvent)
        {
            // The reminder window starts with ShowReminder false; only a true dialog result saves
            // its ShowReminder value to the setting.
            if (PAShell.Properties.Settings.Default.ShowSelectionNumReminder)
            {
                var remindWnd = new ReminderWindow();
                remindWnd.Owner = MonetFramework.MonetApplication.Me.MainWindow;
                remindWnd.Message = string.Format(PAShell.App.StrDict["strYouCanOnlySelect"], _maxCount);
                remindWnd.ShowReminder = false;
                var result = remindWnd.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    PAShell.Properties.Settings.Default.ShowSelectionNumReminder = remindWnd.ShowReminder;
                }
            }

            // Items are gathered first because deselecting removes them from
            // SelectedItems while it is being indexed. With a cap of 3 and 5 selected, positions 3
            // and 4 are deselected.
            List<object> listItemToUnselect = new List<object>();
            _suspendEvent = true;
            for (int i = _maxCount; i <= _list.SelectedItems.Count - 1; i++)
            {
                listItemToUnselect.Add(_list.SelectedItems[i]);
            }
            foreach (var item in listItemToUnselect)
            {
                _list.SelectedItems.Remove(item);
            }
            _suspendEvent = false;
        }
    }
}
