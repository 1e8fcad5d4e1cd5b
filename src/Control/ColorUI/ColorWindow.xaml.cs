/*
 * Modal colour dialog. Color reads and writes the embedded picker's colour, OK returns true, and
 * Cancel closes the dialog through IsCancel.
 */
using System.Windows;
using System.Windows.Media;

namespace PAShell.Control.ColorUI
{
	public partial class ColorWindow : Window
	{
		public ColorWindow()
		{ InitializeComponent(); }
		
		// Public methods & properties
		public System.Windows.Media.Color Color
		{
			get
			{
				return this.picker.Color;
			}
			set
			{
				this.picker.Color = value;
			}
		}

		// OK button event handler
		private void OnOK(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
