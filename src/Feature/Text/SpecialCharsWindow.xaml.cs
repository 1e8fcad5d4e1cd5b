/*
 * Shows a dialog with two tabs for picking a character: a grid of special characters drawn in
 * CharsFont and a list of special keystroke descriptions. Both lists are filled when the window
 * loads, and the Insert button follows the selection of the visible tab. Pressing Insert or
 * double-clicking an item raises InsertButtonClicked without closing the window, so the subscriber
 * reads SelectedChar and inserts it, possibly many times before Close or Escape dismisses the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using MonetEngine;

namespace PAShell.Feature.Text
{
	/// <summary>
	/// Interaction logic for SpecialCharsWindow.xaml
	/// </summary>
    public partial class SpecialCharsWindow : Window
    {
		public SpecialCharsWindow()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Reads only from the active tab: tab 0 casts the grid item to a char, any other tab takes
        /// the Keystroke char of the selected description; returns null when the active tab has no
        /// selection, even if the other tab does.
        /// </summary>
        public string SelectedChar {
            get {
                if (tabControl.SelectedIndex == 0) {
                    if (_charGrid.SelectedItem != null) {
                        return new string((char)_charGrid.SelectedItem, 1);
                    }
                }
                else if (_keyStrokesList.SelectedItem != null) {
                    MiscHelper.SpecialKeystrokeDesc keyDesc = 
                        _keyStrokesList.SelectedItem as MiscHelper.SpecialKeystrokeDesc;
                    if (keyDesc != null) {
                        return new string(keyDesc.Keystroke, 1);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Must be set before the window loads, because the load handler applies it to the grid and
        /// the label and reads its Source for the label text.
        /// </summary>
        public System.Windows.Media.FontFamily CharsFont { get; set; }

        private void _charGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_charGrid.SelectedItem != null) {
                Btn_Insert.IsEnabled = true;
            }
            else {
                Btn_Insert.IsEnabled = false;
            }
   
        }

        private EventHandler _insertButtonClicked;
        private void OnSpecialCharWndLoaded(object sender, RoutedEventArgs e)
        {
            _charGrid.ItemsSource = MiscHelper.GetSpecialCharArray();
            MiscHelper.SpecialKeystrokeDesc[] keyStrokes = MiscHelper.GetSpecialKeystrokes();
            _keyStrokesList.ItemsSource = keyStrokes;
            _charGrid.FontFamily = CharsFont;
            lblFontName.FontFamily = CharsFont;
            lblFontName.Text = CharsFont.Source;
        }

        /// <summary>
        /// Adds and removes handlers without a lock: each pass snapshots the current delegate,
        /// builds the combined or reduced list, and stores it only if the field still holds the
        /// snapshot; if another thread changed it meanwhile, CompareExchange returns the newer
        /// value and the loop retries from it.
        /// </summary>
        public event EventHandler InsertButtonClicked {
            add {
                EventHandler originalEventHandle = _insertButtonClicked;
                EventHandler combinedEventHandle;
                do {
                    combinedEventHandle = originalEventHandle;
                    EventHandler newEventHandle = (EventHandler)Delegate.Combine(combinedEventHandle, value);
                    originalEventHandle  = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref _insertButtonClicked, newEventHandle, combinedEventHandle);
                } while (originalEventHandle != combinedEventHandle);
            }
            remove
            {
                EventHandler originalEventHandle = _insertButtonClicked;
                EventHandler combinedEventHandle;
                do {
                    combinedEventHandle = originalEventHandle;
                    EventHandler newEventHandle = (EventHandler)Delegate.Remove(combinedEventHandle, value);
                    originalEventHandle = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref _insertButtonClicked, newEventHandle, combinedEventHandle);
                } while (originalEventHandle != combinedEventHandle); 
            }
        }

        /// <summary>
        /// The event is raised with null EventArgs, so handlers must take the character from
        /// SelectedChar rather than from the arguments; nothing fires when the active tab has no
        /// selection.
        /// </summary>
        private void OnInsertClicked(object sender, RoutedEventArgs e) {
            if (SelectedChar != null && _insertButtonClicked != null) {
                _insertButtonClicked(this, null);
            }
        }

        private void OnCloseClicked(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }

        private void OnHelp(object sender, RoutedEventArgs e) {
            int page = (int)HelpContexts.Contexts.Insert_SpecialCharacters;
            Win32Helpers.ShowContextHelp(this, page);
        }

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
            int page = (int)HelpContexts.Contexts.Insert_SpecialCharacters; 
            Win32Helpers.ShowContextHelp(this, page);
            e.Handled = true;
        }

        private void _keyStrokesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_keyStrokesList.SelectedItem != null) {
                Btn_Insert.IsEnabled = true;
            }
            else {
                Btn_Insert.IsEnabled = false;
            }
        }

        /// <summary>
        /// Each list's SelectionChanged reflects only its own selection, so on a tab switch the
        /// button is recomputed for the tab now shown.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool itemSelected = false;
            if (tabControl.SelectedIndex == 0) {
                if (_charGrid.SelectedItem != null) {
                    itemSelected = true;
                }                
            }
            else {
                if (_keyStrokesList.SelectedItem != null) {
                    itemSelected = true;
                }
            }
            Btn_Insert.IsEnabled = itemSelected;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                this.Close();
                e.Handled = true;
            }    
        }

        private void OnListBoxMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // Inserts only when HitTestOnType<ListBoxItem>.Test accepts the event against the
            // sending ListBox; OnInsertClicked then applies its own selection check.
            if (sender is ListBox && HitTestOnType<ListBoxItem>.Test(e, sender as ListBox)) {
                OnInsertClicked(null, null);                
            } 
        }
	}
}
