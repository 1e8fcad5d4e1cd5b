/*
 * Modal dialog that focuses the proceed button when loaded and closes with DialogResult true on
 * proceed, false on cancel.
 */
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Feature.ProductUpdate
{
	public partial class UpdateCheckWindow
	{
		public UpdateCheckWindow()
		{
			InitializeComponent();
		}
		//buttons
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			_buttonProceed.Focus();
		}
		private void OnProceed(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}	

	}
}
