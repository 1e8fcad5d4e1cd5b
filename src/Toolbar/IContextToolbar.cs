/*
 * An internal contract for a toolbar whose visibility can be both read and set.
 */
using System.Windows;

namespace PAShell.Toolbar
{
    interface IContextToolbar
    {
        Visibility VisualStatus { get; set; }
    }
}
