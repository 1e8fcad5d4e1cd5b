/*
 * Shown between the two sides of a duplex print: PaperFlipPreview plays how the printed sheet goes
 * back into the printer for its feed and flip. Print answers true, Cancel or closing false.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PAShell.Feature.Print
{
    public partial class PaperFlipWindow : Window
    {
        public PaperFlipWindow(PrinterFeed feed, Flip flip, ImageSource frontImage)
        {
            InitializeComponent();
            foreach (string key in new[] { "aniFront", "aniFrontNoFlip", "aniTop", "aniTopNoFlip" })
            {
                Storyboard.SetTarget(((Storyboard)_preview.FindResource(key)).Children[0], _preview.rt);
            }
            _preview.Feed = feed;
            _preview.Flip = flip;
            if (frontImage != null)
            {
                _preview.FrontFace = frontImage;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _preview.Start();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _preview.Stop();
        }

        private void OnPrint(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
