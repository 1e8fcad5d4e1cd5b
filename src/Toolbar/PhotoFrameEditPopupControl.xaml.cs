/*
 * Code-behind for an EditToolbar popup that only loads its XAML layout and adds no behavior of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using MonetEngine;
using MonetEngine.Controller;
using MonetFramework;

namespace PAShell.Toolbar
{
    /// <summary>
    /// Interaction logic for PhotoFrameEditPopupControl.xaml
    /// </summary>
    public partial class PhotoFrameEditPopupControl : EditToolbar
    {
        public PhotoFrameEditPopupControl()
        {
            InitializeComponent();

        }
    }
}
