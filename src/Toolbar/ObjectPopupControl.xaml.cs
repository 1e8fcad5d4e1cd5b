/*
 * Popup toolbar that hosts only the shared object section and has no code beyond loading its
 * markup.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;


#endregion

namespace PAShell.Toolbar
{
    public partial class ObjectPopupControl : EditToolbar
    {
        public ObjectPopupControl()
        {
            InitializeComponent();
        }
    }
}
