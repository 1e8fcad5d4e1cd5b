/*
 * Holds the background image URI, description text and action label for one welcome screen option;
 * the constructor sets all three, and they can be changed later.
 */
namespace PAShell.Feature.WelcomeScreen
{
    public class WelcomeScreenOption
    {

        public WelcomeScreenOption(string backgoundUri, string description, string actionText)
        {
            Background = backgoundUri;
            Description = description;
            ActionText = actionText;
        }
        public string Background { get; set; }
        public string Description { get; set; }
        public string ActionText { get; set; }
    }
}
