/*
 * Supplies the spell checker's completion prompt: Prompt shows the localized
 * "strSpellCheckComplete" text from App.StrDict in a styled message box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PAShell.Feature.SpellCheck
{
	class CompleteCheckPromptWindow : MonetEngine.Controller.SpellCheckController.ICompleteCheckPromptUI
	{
        #region ICompleteCheckPromptUI Members

        public void Prompt()
        {
            string promptMessage = App.StrDict["strSpellCheckComplete"];
            CommonWindow.StyleMessageBox.Show(promptMessage);
        }

        #endregion
    }
}
