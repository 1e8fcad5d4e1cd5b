using System.Windows;
using System.Windows.Controls;
using PAShell.Common;
using MonetEngine;
using MonetEngine.Controller;
using MonetFramework;
using UserExperienceRecorder;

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
