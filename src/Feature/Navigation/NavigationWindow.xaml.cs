/*
 * Dialog that asks how many pages to add and whether they are blank or copies of a page picked in
 * the combo box. Because DataContext is the window itself, the textbox binds to PageNumber and the
 * combo to PageInfoList from the FaceNavigation data. OK is enabled only while the text parses to
 * a number inside that data's min..max range. On OK in duplicate mode, the dialog moves the active
 * view's navigation cursor to the chosen page before returning true. The choices are exposed
 * through PageNumber and AddBlankPage.
 */
using MonetData.Struct;
using MonetFramework;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PAShell.Feature.Navigation
{
	public partial class AddPagesWindow : Window, INotifyPropertyChanged
	{
        int _nPageNumber = 0;
		/// <summary>
		/// The setter raises PropertyChanged so the bound textbox shows values changed by the +/-
		/// buttons.
		/// </summary>
		public int PageNumber 
		{
			get
			{
				return _nPageNumber;
			}
			set
			{
				_nPageNumber = value;
				OnPropertyChanged("PageNumber");
			}
		}
		
		/// <summary>
		/// True when the blank-page radio is checked. False means the duplicate-page option was
		/// chosen.
		/// </summary>
		public bool AddBlankPage 
		{ 
			get
			{
					return _buttonAddBlankPage.IsChecked.Value;
			}
		}
		
		MonetData.Struct.FaceNavigation _navigationData;
		
		public System.Collections.Generic.List<MonetData.Struct.NavigationPageInfo> PageInfoList
		{
			get
			{
				return _navigationData.PageInfoList;
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
		
        /// <summary>
        /// The page count starts at the smallest allowed value, and blank mode is preselected.
        /// </summary>
        public AddPagesWindow(MonetData.Struct.FaceNavigation navigationData)
        {
			InitializeComponent();
			
			_navigationData = navigationData;
			
			// Initial values
			PageNumber = navigationData.MinPageNumberToAdd;
			_buttonAddBlankPage.IsChecked = true;

			this.DataContext = this;
			InitializeListBox();
			UpdateOkButtonStatus();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			_buttonOk.Focus();
		}
		
		/// <summary>
		/// Uses the cursor position directly as the combo index. The preselected entry is therefore
		/// the PageInfoList item at that index.
		/// </summary>
		private void InitializeListBox()
		{
			int  nPosition = 0;
			MonetFramework.MonetApplication.Me.ActiveView.FaceNavigationController.GetCursorPosition(ref nPosition);

			this._comboboxPages.SelectedIndex = nPosition;
		}

		/// <summary>
		/// Disables OK on unparsable text, on an out-of-range number, or on any exception. For
		/// example, with a range of 1..10: "" is disabled, "0" is disabled, and "5" is enabled.
		/// </summary>
		private void UpdateOkButtonStatus()
		{
			try
			{
				// Check if text is valid
				int number = 1;
				if (int.TryParse(this._textboxNumber.Text, out number) == false)
				{
					this._buttonOk.IsEnabled = false;
					return;
				}

				// Check if number within range
				if (number < _navigationData.MinPageNumberToAdd
					|| number > _navigationData.MaxPageNumberToAdd)
				{
					this._buttonOk.IsEnabled = false;
				}
				else
				{
					this._buttonOk.IsEnabled = true;
				}
			}
			catch (Exception)
			{
				this._buttonOk.IsEnabled = false;
			}
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			// If user choose to insert NOT Blank page.
			// Position the cursor.
			var tempNavigationPageInfo = this._comboboxPages.SelectedItem as NavigationPageInfo;
			// The cursor moves only for duplication, and only when a page is selected. Blank pages
			// leave the cursor where it is.
			if (this.AddBlankPage == false && tempNavigationPageInfo != null)
			{
				MonetApplication.Me.ActiveView.FaceNavigationController.SetCursorPosition(tempNavigationPageInfo.Position);
			}

			this.DialogResult = true;
		}
		
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void OnHelp(object sender, RoutedEventArgs e)
		{
			int nHelpContextId = 20;
			Win32Helpers.ShowContextHelp(this, nHelpContextId);
		}

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
			int nHelpContextId = 20;
			Win32Helpers.ShowContextHelp(this, nHelpContextId);
			e.Handled = true;
        }
		
        /// <summary>
        /// Keeps the combo selection across the PageNumber change. There is no upper limit here, so
        /// going past the max just disables OK.
        /// </summary>
        private void OnIncreaseNumber(object sender, RoutedEventArgs e)
        {
			var item = this._comboboxPages.SelectedItem;
            ++this.PageNumber;
			this._comboboxPages.SelectedItem = item;
			
			UpdateOkButtonStatus();
        }

        private void OnDecreaseNumber(object sender, RoutedEventArgs e)
        {
			var item = this._comboboxPages.SelectedItem;
            // The floor here is 1, not MinPageNumberToAdd. Values below the min are caught by the
            // OK check instead.
            if (this.PageNumber > 1)
            {
                --this.PageNumber;
            }

			this._comboboxPages.SelectedItem = item;
			
			UpdateOkButtonStatus();
        }

        /// <summary>
        /// Re-validates on every text change, including the ones the binding makes after +/-.
        /// </summary>
        private void _numpageTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.UpdateOkButtonStatus();
            this._textboxNumber.Focus();
        }

        private void _textboxNumber_KeyDown(object sender, KeyEventArgs e)
        {
            // Only top-row and numpad digit keys pass. Every other key is marked handled.
            bool bValidKey = ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9));
            if (bValidKey == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Escape closes without setting DialogResult, so ShowDialog returns false.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }
    }
}
