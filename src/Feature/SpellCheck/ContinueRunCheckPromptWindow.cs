/*
 * Asks whether spell checking should go on through the rest of the project. Prompt returns true
 * only when the styled Yes/No box returns Yes, and any other result counts as no.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PAShell.Feature.SpellCheck
{
	class ContinueRunCheckPromptWindow : MonetEngine.Controller.SpellCheckController.IContinueRunCheckPromptUI
	{
        #region IContinueRunCheckPromptUI Members
        public bool Prompt()
        {
            string promptMessage1 = "Would you like to continue checking the spelling in the rest of your project?";
            return MessageBoxResult.Yes == CommonWindow.StyleMessageBox.Show(promptMessage1, "", MessageBoxButton.YesNo);
        }

        #endregion
    }
}
