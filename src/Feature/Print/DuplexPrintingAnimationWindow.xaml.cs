/*
 * Shows a duplex printing guide dialog that fills its guide text and image from
 * DuplexAnimationInfo when loaded, and returns the user's choice through DialogResult (true for
 * print, false for cancel).
 */
#pragma warning disable 1591

namespace PAShell.Feature.Print
{
    using System.Windows;
    using System.Windows.Controls;
    using MonetData.Struct;

    public partial class DuplexPrintingAnimationWindow : Window
    {
        /// <summary>
        /// Assign this before the window loads, because Window_Loaded reads its CustomGuide and
        /// FrontImage.
        /// </summary>
        public DuplexAnimationInfo DuplexAnimationInfo { get; set; }

        public DuplexPrintingAnimationWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _guideBlock.Text = DuplexAnimationInfo.CustomGuide;
            _imageDemo.Source = DuplexAnimationInfo.FrontImage;
        }

        private void OnPrint(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
