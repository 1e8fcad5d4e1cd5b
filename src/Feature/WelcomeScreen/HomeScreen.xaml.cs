/*
 * Shows the start window, adapts it to the product edition and sends the user to a new project
 * from a template, a blank design or an existing file. The constructor reads the build
 * configuration and assembly title to hide buttons, swap the background and build a letter-spaced
 * edition banner. The activation handler slides the window to the centre of the shell's screen
 * over one second and then pins it there. Each project button closes the window before running the
 * matching document command on the main shell. The tutorial and check-box handlers also report to
 * usage logging when it is enabled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PAShell.PASystem;
using System.Diagnostics;
using PAShell.Commands;
using PAShell.Helper;
using PAShell.CommonWindow;
using PAShell.Feature.UserExp;

namespace PAShell.Feature.WelcomeScreen
{
    /// <summary>
    /// Interaction logic for HomeScreen.xaml
    /// </summary>
    public partial class HomeScreen : Window
    {
        public HomeScreen()
        {
            InitializeComponent();
            // The "PE" configuration swaps in another logo and hides the tutorial button and the
            // edition banner; "TS" hides just the tutorial button.
            if (PAShell.PASystem.ConfigReader.AssemblyConfiguration == "PE")
            {
                ImageSource Logo = FindResource("ProjStudioLogo") as ImageSource;
                imgLogo.Source = Logo;
                btnTutorial.Visibility = Visibility.Hidden;
                grid_TitleBar.Visibility = Visibility.Hidden;
            }

            if (PAShell.PASystem.ConfigReader.AssemblyConfiguration == "TS")
            {
                btnTutorial.Visibility = Visibility.Hidden;
            }

            // The edition word is the last space-separated word of the product name, kept with its
            // leading space: a name ending in "Pro " trims to "... Pro" and yields " Pro"; a name
            // without a space yields the whole name.
            string strEdition = PAShell.PASystem.ConfigReader.ProductName;
            strEdition = strEdition.TrimEnd();
            int iStartEditionPos = strEdition.LastIndexOf(" ");
            strEdition = strEdition.Substring(Math.Max(0, iStartEditionPos));

            // The title checks run in sequence and each one assigns the edition, so when a title
            // holds several keywords the last matching branch wins.
            if (PAShell.PASystem.ConfigReader.AssemblyTitle.Contains("Craft"))
            {
                strEdition = "CRAFT STUDIO";
            }

            if (PAShell.PASystem.ConfigReader.AssemblyTitle.Contains("Creativity"))
            {
                strEdition = "CREATIVITY";
                ImageSource bkgImg = TryFindResource("PCS_HomeImg") as ImageSource;
                if (bkgImg != null)
                {
                    imgBkg.Source = bkgImg;
                    // Thickness is a struct, so the margin is copied, changed and assigned back;
                    // assigning to imgBkg.Margin.Top directly would not compile.
                    Thickness imgBkgMargin = imgBkg.Margin;
                    imgBkgMargin.Top = 18;
                    imgBkg.Margin = imgBkgMargin;
                }

                imgLogo.Visibility = Visibility.Hidden;
            }

            if (PAShell.PASystem.ConfigReader.AssemblyTitle.Contains("Photo Projects"))
            {
                strEdition = "Photo Projects";
            }

            if (PAShell.PASystem.ConfigReader.AssemblyTitle.Contains("Essentials"))
            {
                strEdition = "ESSENTIALS";
                ImageSource bkgImg = TryFindResource("OPE_HomeImg") as ImageSource;
                if (bkgImg != null)
                {
                    imgBkg.Source = bkgImg;
                    Thickness imgBkgMargin = imgBkg.Margin;
                    imgBkgMargin.Top = 18;
                    imgBkg.Margin = imgBkgMargin;
                }
                img_Crafts.Visibility = Visibility.Hidden;
                img_Mask.Visibility = Visibility.Hidden;
                imgLogo.Visibility = Visibility.Hidden;
            }

            if (PAShell.PASystem.ConfigReader.AssemblyTitle.Contains("T-Shirt"))
            {
                strEdition = "";
                ImageSource bkgImg = TryFindResource("TS_HomeImg") as ImageSource;
                if (bkgImg != null)
                {
                    imgBkg.Source = bkgImg;
                    Thickness imgBkgMargin = imgBkg.Margin;
                    imgBkgMargin.Top = 18;
                    imgBkg.Margin = imgBkgMargin;
                }
                img_Crafts.Visibility = Visibility.Hidden;
                img_Mask.Visibility = Visibility.Hidden;
                imgLogo.Visibility = Visibility.Hidden;
                grid_TitleBar.Visibility = Visibility.Hidden;
            }

            // Each character is followed by a space and then the suffix is added: " PRO" becomes "
            // P R O " plus "  E D I T I O N".
            strEdition = strEdition.ToUpper();

            string displayStr = "";

            foreach (char chr in strEdition)
            {
                displayStr += chr.ToString();
                displayStr += " ";
            }

                        
            displayStr += "  E D I T I O N";


            // This check runs after the spacing loop and replaces the whole banner text, edition
            // word included.
            if (PAShell.PASystem.ConfigReader.AssemblyTitle.Contains("Scrapbooks"))
            {
                displayStr = "S C R A P B O O K S  &  M O R E";
            }

            this.textEdition.Text = displayStr;

            this.Loaded += new RoutedEventHandler(HomeScreen_Loaded);
            this.Activated += new EventHandler(HomeScreen_Activated);
        }

        private void HomeScreen_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires once the window has been laid out, so its content-sized bounds are
            // known when the monitor check runs.
            DualMonitorHelper.MakeWholeWindowVisibleIfNot(this);
        }

        private void HomeScreen_Activated(object sender, EventArgs e)
        {
            double curLeft, curTop;
            DualMonitorHelper.CalculateCenterScreenPosition(App.Shell, out curLeft, out curTop);

            // A tolerance of two units keeps small rounding differences from restarting the
            // animation on every activation.
            if ((Math.Abs(Left - curLeft) > 2) || (Math.Abs(Top - curTop) > 2))
            {
                AnimateToCenter(Left, curLeft, Top, curTop);
            }
        }


        private void AnimateToCenter(double fromX, double toX, double fromY, double toY)
        {
            Storyboard sb = new Storyboard();
            Duration duration = new Duration(TimeSpan.Parse("0:0:1"));

            DoubleAnimation animationX = new DoubleAnimation();
            animationX.From = fromX;
            animationX.To = toX;
            animationX.Duration = duration;
            animationX.AccelerationRatio = 0.3;
            animationX.DecelerationRatio = 0.3;

            Storyboard.SetTarget(animationX, this);
            Storyboard.SetTargetProperty(animationX, new PropertyPath(Window.LeftProperty));

            DoubleAnimation animationY = new DoubleAnimation();
            animationY.From = fromY;
            animationY.To = toY;
            animationY.Duration = duration;
            animationY.AccelerationRatio = 0.3;
            animationY.DecelerationRatio = 0.3;

            Storyboard.SetTarget(animationY, this);
            Storyboard.SetTargetProperty(animationY, new PropertyPath(Window.TopProperty));

            sb.Children.Add(animationX);
            sb.Children.Add(animationY);

           sb.Completed += new EventHandler(sb_Completed);

            // FillBehavior.Stop drops the animated values when the storyboard ends, so Left and
            // Top fall back to their base values; sb_Completed sets them explicitly so the window
            // stays centred.
            sb.FillBehavior = FillBehavior.Stop;

            sb.Begin(); 
        
        
        }

        

        private void sb_Completed(Object sender, EventArgs e)
        {            
            CenterToScreen();
        }
               
        private void CenterToScreen()
        {           
            double left, top;
            // The centre is recomputed at completion rather than reused from the animation target,
            // so the final position matches the shell's position at that moment.
            DualMonitorHelper.CalculateCenterScreenPosition(App.Shell, out left, out top);
            Left = left;
            Top = top;
        }

        private void ChooseProject_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the wait dialog closes. If new layouts arrived, the
            // application shuts down here instead of opening the template picker.
            if (Shell.ESDVersion)
            {
                if (!Shell.layoutSyncFinished)
                {
                    PAShell.Feature.CheckESDContent.ContentWaitSync contentWaitSync = new PAShell.Feature.CheckESDContent.ContentWaitSync();
                    contentWaitSync.syncContents = "layouts";
                    contentWaitSync.Owner = this;
                    contentWaitSync.ShowDialog();
                    
                }

                if (Shell.layoutUpdate)
                {
                    PAShell.CommonWindow.StyleMessageBox.Show("New content has been successfully downloaded. You must restart the application to continue.");

                    System.Windows.Application app = System.Windows.Application.Current;
                    app.Shutdown();
                    this.Close();
                    return;
                }
            }

            // The start window is closed first and the command is executed against the shell, so
            // it routes through the shell's bindings rather than this closing window's.
            this.Close();
            DocumentCommands.NewFromTemplateCommand.Execute(null, App.Shell);
        }

        private void DesignFromScratch_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            DocumentCommands.NewFromScratchCommand.Execute(null, App.Shell);
        }

        private void OpenProject_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Same close-then-execute order as the other project buttons; true is passed on as the
            // command parameter.
            DocumentCommands.OpenCommand.Execute(true, App.Shell);
        }

        private void ViewTutorial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure to launch the browser is swallowed, so the usage event below is
                // still logged.
                Process.Start("http://tutorials.example/media/video/product/printartist24/");
            }
            catch (Exception)
            {
            }

            if (UserExp.UserExp.IsEnabled)
            {
                //collect tutorial
                UserExp.UserExp.Log(UEEventType.Help, UEEvent.HELP_TUTORIAL, null);
            }
        }

        private void HideHomeScreen_Checked(object sender, RoutedEventArgs e)
        {
            // Wired to both Checked and Unchecked; it logs the negation of the hide-welcome
            // setting as text, that is, whether the welcome screen is to be shown.
            if (UserExp.UserExp.IsEnabled)
            {
                //collect show home screen
                UserExp.UserExp.Log(UEEventType.Command, UEEvent.OPTION_SHOWWELCOME,
                    (!GlobalContext.DependencySettings.HideWelcomeScreen).ToString());
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes the window and marks the key handled so it is not processed
                // further.
                this.Close();
                e.Handled = true;
            }
        }
        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is always available here; the help command and the help button open the same
            // topic.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int topic = 1;
            Win32Helpers.ShowContextHelp(this, topic);
            e.Handled = true;
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            int topic = 1;
            Win32Helpers.ShowContextHelp(this, topic);
        }
    }
}
