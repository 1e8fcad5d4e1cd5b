/*
 * Calendar popup toolbar that places calendar buttons before the shared object section.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;


#endregion

namespace PAShell.Toolbar
{
    public partial class CalendarPopupControl : EditToolbar
    {
        public CalendarPopupControl()
        {
            InitializeComponent();

            // Hides the section's properties button, so its angle popup cannot be opened.
            _objectControl.Btn_ObjectProperties.Visibility = Visibility.Collapsed;
        }

    }
}
