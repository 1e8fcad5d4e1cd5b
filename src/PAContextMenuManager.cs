using System.Windows.Controls;
using System.Windows.Input;
using MonetEngine;
using PAShell.Commands;

namespace PAShell
{
    // The object right-click menu: every view the engine creates gets it as its ContextMenu.
    public class PAContextMenuManager
    {
        // The edition flag changes nothing here: the commands themselves fetch online content when needed.
        public PAContextMenuManager(bool esdVersion)
        {
            MonetView.ViewCreated += view => view.ContextMenu = CreateContextMenu();
        }

        private ContextMenu CreateContextMenu()
        {
            ContextMenu menu = new ContextMenu();
            Add(menu, "Cut", EditCommands.CutCommand);
            Add(menu, "Copy", EditCommands.CopyCommand);
            Add(menu, "Paste", EditCommands.PasteCommand);
            Add(menu, "Delete", EditCommands.DeleteSelectionCommand);
            Add(menu, "Duplicate", EditCommands.DuplicateSelectionCommand);
            menu.Items.Add(new Separator());
            Add(menu, "Edit Text or Replace Graphic...", EditCommands.EditTextOrReplaceGraphicCommand);
            Add(menu, "Replace Graphic from File...", EditCommands.ReplaceGraphicFromFileCommand);
            Add(menu, "Edit Photo...", EditCommands.EditPhotoCommand);
            Add(menu, "Crop Photo...", EditCommands.CropPhotoCommand);
            Add(menu, "Special Effects...", DialogCommands.StartCustomSpecialEffectDialogCommand);
            menu.Items.Add(new Separator());
            Add(menu, "Bring to Front", EditCommands.BringObjectToFrontCommand);
            Add(menu, "Bring Forward", EditCommands.BringObjectForwardCommand);
            Add(menu, "Send Backward", EditCommands.SendObjectBackwardCommand);
            Add(menu, "Send to Back", EditCommands.SendObjectToBackCommand);
            Add(menu, "Group", EditCommands.GroupObjectsCommand);
            Add(menu, "Ungroup", EditCommands.UngroupObjectsCommand);
            return menu;
        }

        private static void Add(ContextMenu menu, string header, ICommand command)
        {
            menu.Items.Add(new MenuItem { Header = header, Command = command });
        }
    }
}
