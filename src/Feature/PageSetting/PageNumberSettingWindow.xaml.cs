/*
 * Dialog that edits page number settings as two integers: a placement code, where zero means page
 * numbers are off, and an alignment index into the horizontal list. The caller passes the current
 * values to the constructor and reads Placement and Alignment after the dialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PAShell.Feature.PageSetting
{
	/// <summary>
	/// Interaction logic for PageNumberSettingWindow.xaml
	/// </summary>
	public partial class PageNumberSettingWindow : Window
	{
		public PageNumberSettingWindow(int nPlacement, int nAlignment)
		{
			this.InitializeComponent();
			InitializeUI(nPlacement, nAlignment);
		}

		void InitializeUI(int nPlacement, int nAlignment)
		{
			cbx_vertical.Items.Add(App.StrDict["strTopOfPageHeader"]);
			cbx_vertical.Items.Add(App.StrDict["strBottomOfPageFooter"]);
			cbx_vertical.Items.Add(App.StrDict["strAlternate"]);

			cbx_horizontal.Items.Add(App.StrDict["strRawLeft"]);
			cbx_horizontal.Items.Add(App.StrDict["strRawCenter"]);
			cbx_horizontal.Items.Add(App.StrDict["strRawRight"]);
			cbx_horizontal.Items.Add(App.StrDict["strAlternate"]);

			// Placement 0 clears the checkbox but still preselects the first vertical item. Any
			// other code is shifted down by one, so placement 2 selects index 1, the bottom footer
			// entry.
			if (nPlacement == 0)
			{
				checkbx_usepagenumber.IsChecked = false;
				cbx_vertical.SelectedIndex = 0;
			}
			else
			{
				checkbx_usepagenumber.IsChecked = true;
				cbx_vertical.SelectedIndex = nPlacement - 1;
			}

			cbx_horizontal.SelectedIndex = nAlignment;
		}

		public int Placement
		{
			get
			{
				if (!(bool)(checkbx_usepagenumber.IsChecked))
				{
					return 0;
				}

				// Inverts the constructor's mapping: checked with index 2 returns 3, and unchecked
				// returns 0 whatever the list shows.
				return cbx_vertical.SelectedIndex + 1;
			}
		}

		public int Alignment
		{
			get { return cbx_horizontal.SelectedIndex; }
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void BtnHelp_Click(object sender, RoutedEventArgs e)
		{
			// The button and the Help command both open topic 190, so the two numbers must change
			// together.
			Win32Helpers.ShowContextHelp(this, 190);
		}

		private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Win32Helpers.ShowContextHelp(this, 190);
			e.Handled = true;
		}
	}
}
