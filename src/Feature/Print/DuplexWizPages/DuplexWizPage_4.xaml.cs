/*
 * A duplex wizard page for the side the test page's X came out on. When shown, it loads the
 * window's XPageWas into the list; hiding the page writes the choice back.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MonetData.Enum.PrintingConfig;

namespace PAShell.Feature.Print.DuplexWizPages
{
    public partial class DuplexWizPage_4 : UserControl
    {
        public DuplexPrintingWizWindow PrintingWizWindow { get; set; }

        XPageWas _xPageWas;

        public DuplexWizPage_4()
        {
            InitializeComponent();
        }

        private void InitializeData()
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            _xPageWas = PrintingWizWindow.XPageWas;
            _listBoxXPageWas.SelectedIndex = (_xPageWas == XPageWas.FaceDown) ? 1 : 0;
        }

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _xPageWas = (_listBoxXPageWas.SelectedIndex == 1) ? XPageWas.FaceDown : XPageWas.FaceUp;
        }

        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
            if (this.Visibility == Visibility.Visible)
            {
                InitializeData();
            }
            else if (this.Visibility == Visibility.Hidden)
            {
                PrintingWizWindow.XPageWas = this._xPageWas;
            }
        }
    }
}
