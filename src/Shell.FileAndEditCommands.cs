/*
 * Command handlers for the main window: text styling, application commands, creating, closing,
 * saving and reverting documents, exporting, sharing, and clipboard and undo editing. Each command
 * has a CanExecute handler that enables it, usually from whether a view is active, and an Executed
 * handler that acts on the active view's document or controllers; AddCommandBinding joins each
 * pair to a command. Many Executed handlers call EndPhotoFrameEditing.DoIt before touching the
 * document. Saving runs from CloseCommand to OnFileSave and then to OnFileSaveAs when an in-place
 * save is not possible; the caller checks Document.IsDirty afterwards to learn whether the save
 * happened. Shared state includes ActiveView, _view, the user settings for browser paths and zoom,
 * and GlobalContext's current directory and recent-file list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

using PAShell.Feature.View;

using Telranix.ContentBrowser.Extension.TemplateItems;
using MonetFramework;
using MonetEngine;
using MonetData;
using MonetData.Enum;

using Microsoft.Win32;

using ESDImageProcessor;
using PAShell.CommonWindow;
using PAShell.Commands;
using PAShell.Feature.Export;
using System.Diagnostics.Contracts;
using PAShell.PASystem;
using PAShell.Feature.Browser;
using PAShell.Feature.WelcomeScreen;
using PAShell.Feature.Register;
using PAShell.Upgrade;

using System.Timers;
using Telranix.ContentBrowser.Extension;
using ShareModule.Facebook;
using PAShell.Feature.UserExp;

namespace PAShell
{
	public partial class Shell : Window, IViewEventConsumer
	{
		#region command builder function

		/// <summary>
		/// WPF sends CanExecute and Executed queries for the command to these handlers when the
		/// command is raised inside this window. The CommandBinding constructor takes executed
		/// before canExecute, which is why the arguments appear in the opposite order below.
		/// </summary>
		private void AddCommandBinding(ICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
		{
			// add command binding to command bunding list
			this.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
		}

		#endregion

		#region FontStyleCommand
		/// <summary>
		/// Underline, italic and bold all use the bold check, so the three style toggles are
		/// enabled or disabled together.
		/// </summary>
		private void SetUnderlinedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			SetBoldCommand_CanExecute(sender, e);
		}

		private void SetUnderlinedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The parameter must be a boxed bool giving the new state; a null or non-bool
			// parameter makes this unboxing cast throw.
			bool bUnderline = (bool)e.Parameter;
			MonetApplication.Me.ActiveView.TextController.DoSetUnderline(bUnderline);

			e.Handled = true;
		}

		private void SetItalicCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			SetBoldCommand_CanExecute(sender, e);
		}

		private void SetItalicCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			bool bItalic = (bool)e.Parameter;

			MonetApplication.Me.ActiveView.TextController.DoSetItalic(bItalic);

			e.Handled = true;
		}

		private void SetBoldCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// With no active view the command is disabled. Otherwise the text controller decides.
			// Setting Handled stops the query from routing further up the element tree.
			e.CanExecute = ActiveView != null ? ActiveView.TextController.CanSetTextProperty() : false;
			e.Handled = true;
		}

		private void SetBoldCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			bool bBold = (bool)e.Parameter;

			MonetApplication.Me.ActiveView.TextController.DoSetBold(bBold);

			e.Handled = true;
		}

		private void SetFontNameCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetTextProperty();
			e.Handled = true;
		}

		private void SetFontNameCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The as-cast gives null for a non-string parameter, and that null is passed on to
			// DoSetFontName.
			String sFontName = e.Parameter as String;

			MonetApplication.Me.ActiveView.TextController.DoSetFontName(sFontName);
			e.Handled = true;
		}

		private void SetFontSizeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = MonetApplication.Me.ActiveView != null ? ActiveView.TextController.CanSetTextProperty() : false;
			e.Handled = true;
		}

		private void SetFontSizeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// A null parameter changes nothing. The size arrives as a boxed double and the int
			// cast truncates toward zero, so 10.5 becomes 10.
			if (e.Parameter != null)
			{
				double lPointSize = (double)e.Parameter;
				MonetApplication.Me.ActiveView.TextController.DoSetPointSize((int)lPointSize);
			}

			e.Handled = true;
		}

        private void SetFixToPointCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter != null)
            {
                // As with the font size, the boxed double is truncated before it is passed on, so
                // 11.9 becomes 11; a null parameter is ignored.
                double lPointSize = (double)e.Parameter;
                MonetApplication.Me.ActiveView.TextController.DoSetFixToPoint((int)lPointSize);
            }

            e.Handled = true;
        }

        private void SetFixToPointCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null ? ActiveView.TextController.CanSetTextProperty() : false;
            e.Handled = true;
        }

		#endregion

		#region ApplicationCommands

		private void OnAboutScreen(object sender, RoutedEventArgs e)
		{
			AboutScreen aboutPage = new AboutScreen();
            // Owning the dialog to the main window keeps it modal over, and centred relative to,
            // that window.
            aboutPage.Owner = MonetApplication.Me.MainWindow;
			aboutPage.ShowDialog();
		}

        private void OpenCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is either a path string or a bool. For a string, the path is passed
            // with false. For a bool, the as-cast yields a null path and the second argument is
            // true. A null parameter passes null and false.
            OpenProject(e.Parameter as string, e.Parameter is bool);
            e.Handled = true;
        }

        private void OpenCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void UpgradeNowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// GetValueOrDefault treats a null dialog result as false. The restart runs only when
			// both the upgrade window and the success window return true.
			if (new UpgradeWindow() {Owner = this}.ShowDialog().GetValueOrDefault())
			{
				bool? successResult = new UpgradeSuccessWindow() {Owner = this}.ShowDialog();
				if (successResult.HasValue && successResult.Value)
				{
					if (ActiveView != null)
					{
						// The running instance is torn down in this order: destroy the active
						// view, close the single-instance holder, start the new process, then shut
						// down this application.
						ActiveView.Destory(true, true);
					}
					OneInstanceApp.Close();

					// restart the application from its install folder
					string installFolder = PAShell.PASystem.ConfigReader.GetConfigValue(PAShell.PASystem.ConfigReader.RootKey) as string;
					// The path is built by concatenating the configured root folder with a
					// backslash and the executable name. A null config value leaves only the
					// backslash-prefixed name.
					System.Diagnostics.Process.Start(installFolder + "\\PrintArtist.exe");
					Application.Current.Shutdown();
				}
			}
		}

		private void UpgradeNowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Enabled only when the serial resolver reports trial support and neither of the two
			// ESD configuration flags is set.
			e.CanExecute = SNResolverV3.Instance.IsSupportTrial && !PAShell.PASystem.ConfigReader.IsPAPlatinumESD && !PAShell.PASystem.ConfigReader.IsPAGoldESD;
			e.Handled = true;
		}

		private void EnterSerialNumberCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			new SerialNumber() { Owner = this }.ShowDialog();
		}

		private void EnterSerialNumberCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void GoToWelcomeScreen2Command_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			HomeScreen homeScreen = new HomeScreen();
			// The home screen is shown modally without an owner.
			homeScreen.ShowDialog();
			e.Handled = true;
		}

		private void GoToWelcomeScreen2Command_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void RegisterOnlineCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			RegisterOnlineWindow.RegisterOnline();
			e.Handled = true;
		}

		private void RegisterOnlineCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Win32Helpers.ShowContextHelp(this, 10);
			e.Handled = true;
		}

		private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}


		private void ExitCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Closing goes through Window.Close, so this window's Closing handlers still run and
			// can cancel the exit.
			this.Close();
			e.Handled = true;
		}

		private void ExitCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void ActivateDocumentCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (_view != null)
			{
				// Only the exact string "+" moves to the next document. Any other parameter,
				// including null, moves to the previous one. Nothing happens when _view is null.
				if ((e.Parameter as string) == "+")
				{
					_view.ActivateNextDocument();
				}
				else
				{
					_view.ActivatePreviousDocument();
				}
			}
			e.Handled = true;
		}

		private void ActivateDocumentCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void OpenDebugLogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void OpenDebugLogCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The log is expected in the user's Personal folder, named after the product with a
			// .txt extension. If the file exists, the shell opens it with its associated program;
			// if not, nothing happens.
			string fileName = PASystem.ConfigReader.ProductName + ".txt";
			string filePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			String fullFilePath = System.IO.Path.Combine(filePath, fileName);
			if (File.Exists(fullFilePath))
			{
				Debug.WriteLine("open debugOutput.txt file");
				System.Diagnostics.Process.Start(fullFilePath);
			}
			e.Handled = true;
		}

		#endregion

		#region DocumentCommands

		private void NewFromTemplateCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string pathName = null;

            // With an active view, the browser starts at the content path of the category item
            // recorded for that document, or at null if none is recorded. Without a view, it
            // starts at the last project path from the settings.
            if ( ActiveView != null )
            {
                var templateCategoryItem = GetDocumentCategoryItem( ActiveView.Document );

                if(templateCategoryItem != null)
                {
                    pathName = templateCategoryItem.ContentPath;
                }
            }
            else
            {
                pathName = Properties.Settings.Default.LastProjectOpenPath;
            }
			String title = "";
			// A dialog title is set only when the configuration is "PE"; otherwise the title stays
			// empty.
			if (PASystem.ConfigReader.AssemblyConfiguration == "PE")
			{
				title = App.StrDict["strChooseProject"];
			}
			TemplateBrowser templateBrowser = new TemplateBrowser(this, pathName, true, title);
			templateBrowser.Owner = this;
			// The zoom is loaded from the settings before the dialog opens and written back after
			// it closes, so the next browser opens at the same zoom.
			templateBrowser.ZoomValue = PAShell.Properties.Settings.Default.BrowserProjectZoomValue;
            bool? ret = templateBrowser.ShowDialog() ;

			PAShell.Properties.Settings.Default.BrowserProjectZoomValue = templateBrowser.ZoomValue;
            // Only an explicit false result, meaning the user cancelled, returns to the welcome
            // screen. A null result does nothing.
            if ( ret != null && ret == false && Application.Current != null )
            {
                PAShell.Commands.ApplicationCommands.GoToWelcomeScreen2Command.Execute( null, App.Shell );
            }
			e.Handled = true;
		}

		private void NewFromTemplateCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void NewFromScratchCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			String title = "";
			if (PASystem.ConfigReader.AssemblyConfiguration == "PE")
			{
				title = App.StrDict["strDesignFromScratch"];
			}
			// This uses the separate last-scratch path and passes false where the template command
			// passes true.
			TemplateBrowser templateBrowser = new TemplateBrowser(this, PAShell.Properties.Settings.Default.LastScratchOpenPath, false, title);
			templateBrowser.ZoomValue = PAShell.Properties.Settings.Default.BrowserProjectZoomValue;
			templateBrowser.Owner = this;
			bool bRet = templateBrowser.ShowDialog().Value;

            // A cancelled browser returns to the welcome screen, as in NewFromTemplate, but here
            // the zoom is saved afterwards.
            if (!bRet && Application.Current != null)
			{
                PAShell.Commands.ApplicationCommands.GoToWelcomeScreen2Command.Execute( null, App.Shell );
			}
            
			PAShell.Properties.Settings.Default.BrowserProjectZoomValue = templateBrowser.ZoomValue;
            e.Handled = true;
		}

		private void NewFromScratchCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			EndPhotoFrameEditing.DoIt();

			// get the view from the event parameter, if it is null, we will use the active view as default
			MonetView view = null == e.Parameter ? ActiveView : e.Parameter as MonetView;
			if (view == null)
				return;

			// if the view's document IsDirty, inform the user to save the document
			if (view.Document.IsDirty)
			{
				// form the prompt to save document, if result is yes, save the document
				string prompt = Application.Current.FindResource("SaveChanges") as String;

				if (null != prompt)
				{
					// A title ending in an asterisk loses that last character before it is put
					// into the prompt, so "Card*" is shown as "Card". If the SaveChanges resource
					// is missing, the prompt stays null.
					if (view.Document.Title.EndsWith("*"))
					{
						prompt = String.Format(prompt, view.Document.Title.Substring(0, view.Document.Title.Length - 1));
					}
					else
					{
						prompt = String.Format(prompt, view.Document.Title);
					}
				}

				// Yes saves, No closes without saving, and Cancel or any other result leaves the
				// view open.
				MessageBoxResult messageBoxResult = StyleMessageBox.Show(prompt, null, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

				// message box result yes, save the document
				if (MessageBoxResult.Yes == messageBoxResult)
				{
					// OnFileSave returns nothing, so the IsDirty check that follows is the only
					// way to tell whether the save went through.
					OnFileSave(view);
					if (view.Document.IsDirty) // save was cancelled or failed, keep the view open
					{
						e.Handled = true;
						return;
					}
				}
				else if (MessageBoxResult.No != messageBoxResult) // cancel the document
				{
					e.Handled = true;
					return;
				}
			}

			// now closing the view
			view.Destory(true, true);


            // Once the last view is gone, the document-only menu items are hidden. The toolbar is
            // then refreshed and the current toolbar mode ended, whether or not views remain.
            if (!_view.ViewholderHasItems())
            {
                HideDocMenuItems();
            }


			UpdateToolbar();

			EndCurrentToolbar();


			e.Handled = true;
		}

		private void CloseCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// This picks the view the same way as the Executed handler, so a close can run only
			// when that handler will find a view.
			MonetView view = null == e.Parameter ? ActiveView : e.Parameter as MonetView;
			e.CanExecute = (view != null);
			e.Handled = true;
		}

		/// <summary>
		/// Returns false when the dialog is cancelled or the save fails. Otherwise it returns true,
		/// including when view is null, in which case the dialog is shown but nothing is saved. The
		/// dialog opens in the last-used directory, or in the Personal folder when none is set.
		/// </summary>
		private bool OnFileSaveAs(MonetView view)
		{
			EndPhotoFrameEditing.DoIt();

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.InitialDirectory = String.IsNullOrEmpty(GlobalContext.DependencySettings.CurrentDirectory) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : GlobalContext.DependencySettings.CurrentDirectory;

			if (MonetEngine.Controller.UserPreferenceController.ApplicationDesignerMode)
			{
				saveFileDialog.DefaultExt = App.StrDict["strDesignerModeDefSaveExt"];
				saveFileDialog.Filter = App.StrDict["strDesignerModeSaveFilter"];
			}
			else
			{
				saveFileDialog.DefaultExt = App.StrDict["strUserModeSaveExt"];
				saveFileDialog.Filter = App.StrDict["strUserModeSaveFilter"];
				// The configuration overrides run after the user-mode defaults. "TS" replaces only
				// the filter, while "PE" replaces both the extension and the filter.
				if ("TS" == Shell.Configuration)
				{
					saveFileDialog.Filter = App.StrDict["strUserModeSaveTSFilter"];
				}
				if ("PE" == Shell.Configuration)
				{
					saveFileDialog.DefaultExt = App.StrDict["strUserModeSavePSExt"];
					saveFileDialog.Filter = App.StrDict["strUserModeSavePSFilter"];
				}                
			}

			if (!(saveFileDialog.ShowDialog() ?? false))
				return false;

            if (view != null)
            {
                bool bSaveRet = view.Document.SaveAs(saveFileDialog.FileName);
                if (bSaveRet == true)
                {
                    // After a successful save under the new name, the file goes to the recent list
                    // and its folder becomes the current directory, so the next save dialog opens
                    // there.
                    GlobalContext.RecentFileManager.Add(saveFileDialog.FileName);

                    GlobalContext.DependencySettings.CurrentDirectory = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
                    if (UserExp.IsEnabled)
                    {
                        UserExp.Log(UEEventType.Command, UEEvent.SAVE_PROJECT, null);
                    }
                }
                else
                {
                    StyleMessageBox.Show(App.StrDict["strUnableToSaveDocument"]);
                    if (UserExp.IsEnabled)
                    {
                        UserExp.Log(UEEventType.Command, UEEvent.SAVE_PROJECT_FAILED, null);
                    }
                    return false;
                }

                // After a successful save, the document's category-item entry is set to null. A
                // failed save returns before reaching this line.
                SetDocumentCategoryItemDict(view.Document, null);
            }

			return true;
		}

		private void OnFileSave(MonetView view)
		{
			// if PathName is empty, or it is read only, or it ends with tmp, we will trigger the SaveAs
			string sDocumentPathName = view.Document.PathName;
			FileInfo fileInfo = null;
            if (!String.IsNullOrEmpty(sDocumentPathName))
            {
                fileInfo = new FileInfo(sDocumentPathName);
            }
			// Besides the cases already listed, the code also goes to Save As when the file no
			// longer exists on disk or when the path contains the "Startup - Layouts - Blanks"
			// segment. For example, a new document with an empty PathName always opens the Save As
			// dialog.
			if (!(File.Exists(sDocumentPathName) && (fileInfo != null && (!fileInfo.IsReadOnly && !sDocumentPathName.EndsWith(".tmp") && !sDocumentPathName.Contains("Startup - Layouts - Blanks") ))))
			{
				OnFileSaveAs(view);
				return;
			}

			// When the in-place save fails, the document stays dirty after the message is shown,
			// and CloseCommand relies on that to keep the view open.
			bool bSaveRet = view.Document.Save();
			if (bSaveRet == true)
			{
				GlobalContext.RecentFileManager.Add(sDocumentPathName);
				GlobalContext.DependencySettings.CurrentDirectory = System.IO.Path.GetDirectoryName(sDocumentPathName);
				if (UserExp.IsEnabled)
				{
					UserExp.Log(UEEventType.Command, UEEvent.SAVE_PROJECT, null);
				}
			}
			else
			{
				StyleMessageBox.Show(App.StrDict["strUnableToSaveDocument"]);
				if (UserExp.IsEnabled)
				{
					UserExp.Log(UEEventType.Command, UEEvent.SAVE_PROJECT_FAILED, null);
				}

			}
		}

		/// <summary>
		/// Lays the images side by side from left to right. The width is the sum of the widths and
		/// the height is the tallest image; for example, 800x600 and 1000x500 give 1800x600, with
		/// the second image drawn at x=800 over a black background. The caller owns and must
		/// dispose the returned bitmap.
		/// </summary>
		private Bitmap CombineImages(StringCollection files)
		{
			List<Bitmap> images = new List<Bitmap>();
			Bitmap finalImage = null;

			try
			{
				int width = 0;
				int height = 0;

				foreach (string image in files)
				{
					Bitmap bitmap = new Bitmap(image);

					width += bitmap.Width;
					height = bitmap.Height > height ? bitmap.Height : height;

					images.Add(bitmap);
				}

				finalImage = new Bitmap(width, height);
				using (Graphics g = Graphics.FromImage(finalImage))
				{
					g.Clear(System.Drawing.Color.Black);

					int offset = 0;
					foreach (Bitmap image in images)
					{
						g.DrawImage(image, new System.Drawing.Rectangle(offset, 0, image.Width, image.Height));
						offset += image.Width;
					}
				}

				return finalImage;
			}
			catch (Exception ex)
			{
				if (finalImage != null)
					finalImage.Dispose();

				// On failure the partly built result is disposed before the exception is rethrown,
				// so the caller never receives a bitmap it would have to clean up.
				throw ex;
			}
			finally
			{
				// Source bitmaps are disposed whether or not drawing succeeds. A GDI+ Bitmap
				// loaded from a path keeps the file locked until it is disposed, so this must
				// happen before the caller deletes the page files.
				foreach (Bitmap image in images)
				{
					image.Dispose();
				}
			}
		}

		private void ShareCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.IsViewAvailable;
			e.Handled = true;
		}

		private void ShareOnFacebookCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = this.IsViewAvailable;
			e.Handled = true;
		}

		private void OnUploadToFacebook(object sender, RoutedEventArgs e)
		{
			//save project as jpeg
			string fileName = System.IO.Path.GetTempFileName();
			String failMessage = App.StrDict["strUnablecreateeCardtoFacebook"];
			String facebookTitle = App.StrDict["strFacebook"];
			if (String.IsNullOrEmpty(fileName))
			{
				StyleMessageBox.Show(failMessage, facebookTitle);
				return;
			}
			if (!File.Exists(fileName))
			{
				StyleMessageBox.Show(failMessage, facebookTitle);
				return;
			}
			//Create E-Card image
			MonetDocument document = MonetApplication.Me.ActiveView.Document;
			StringCollection jpegFilesCollection = new StringCollection();
			// SaveAsJPEGs is given the temp path as its base and fills the collection with the
			// paths it writes.
			document.SaveAsJPEGs(fileName, jpegFilesCollection);

			//when page count > 1 Combine multiple images
			if (jpegFilesCollection.Count > 1)
			{
				Bitmap combine = CombineImages(jpegFilesCollection);
				combine.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
				combine.Dispose();

				//pass combined image to facebook
				StringCollection combineFilesCollection = new StringCollection();
				combineFilesCollection.Add(fileName);
				FacebookWizard.StartWizard(this, combineFilesCollection, false, true);

				//delete unneeded images
				foreach (var fileToDelete in jpegFilesCollection)
				{
					if (System.IO.File.Exists(fileToDelete))
					{
						System.IO.File.Delete(fileToDelete);
					}
				}
			}
			else
			{
				FacebookWizard.StartWizard(this, jpegFilesCollection, false, true);
			}

		}

		private void ShareOnFacebookCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			EndPhotoFrameEditing.DoIt();
			OnUploadToFacebook(sender, e);
		}


		private void ShareCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			EndPhotoFrameEditing.DoIt();

			ShareDialog dlg = new ShareDialog();
			dlg.ShowDialog();

			// Share type 1 goes to Facebook, 2 to email and 3 to YouTube. Any other value, such as
			// from a closed dialog, does nothing.
			if (dlg.ShareType == 1)
			{
				OnUploadToFacebook(sender, e);
			}
			if (dlg.ShareType == 2)
			{
				EmailCommand_Executed(sender, e);
			}
			if (dlg.ShareType == 3)
			{
				UploadToYouTubeCommand_Executed(sender, e);
			}
		}


		private void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			EndPhotoFrameEditing.DoIt();
			// OnFileSave either saves in place or falls back to the Save As dialog.
			OnFileSave(ActiveView);
			e.Handled = true;
		}

		private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = IsViewAvailable;
			e.Handled = true;
		}

		private void SaveAsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// No EndPhotoFrameEditing call is needed here because OnFileSaveAs makes that call
			// itself.
			OnFileSaveAs(ActiveView);
			e.Handled = true;
		}

		private void SaveAsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = IsViewAvailable;
			e.Handled = true;
		}

		private void RevertCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			EndPhotoFrameEditing.DoIt();
			// The document is reverted only after the user confirms with OK. The page navigator is
			// refreshed only when Revert reports success.
			if (MessageBoxResult.OK == StyleMessageBox.Show(App.StrDict["strRevertWarningMsg"], App.StrDict["strWarning"], MessageBoxButton.OKCancel, MessageBoxImage.Question))
			{
				bool bRevert = ActiveView.Document.Revert();
				if (bRevert)
					this._pageNavControl.RefreshAll();
			}
			e.Handled = true;
		}

		private void RevertCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Short-circuit evaluation means CanRevert is called only when a view is available.
			e.CanExecute = IsViewAvailable && ActiveView.Document.CanRevert();
			e.Handled = true;
		}

		#endregion // File IO command event handler

		#region ExportAsCommands

		/// <summary>
		/// Public and static, so it can run outside a command route. A failed export shows the
		/// message and returns before the viewer is opened; the viewer opens only when
		/// bOpenAfterSave is set.
		/// </summary>
		public static void OnExportAsPdf(bool bOpenFullScreen, bool bOpenAfterSave, int lPDFResolution)
		{
			// pop up a file dialog for user to specify the pdf export location
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			saveFileDialog.DefaultExt = App.StrDict["strExportPdfDefExt"];
			saveFileDialog.Filter = App.StrDict["strExportPdfFilter"];

			if (!(saveFileDialog.ShowDialog() ?? false))
				return;

            if (!MonetApplication.Me.ActiveView.Document.ExportAsPDF(saveFileDialog.FileName, bOpenFullScreen, false, lPDFResolution))
            {
                StyleMessageBox.Show(App.StrDict["strUnableToSaveDocument"]);
                return;
            }
			if (bOpenAfterSave)
			{
				PDFHelper.Open(saveFileDialog.FileName);
			}
		}

		private void ExportAsPdfCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			EndPhotoFrameEditing.DoIt();

			ExportOptionDialog dlg = new ExportOptionDialog();
            dlg.Owner = MonetApplication.Me.MainWindow;
			// The dialog handles the options and the export. The usage event is logged whenever
			// the dialog closes, whatever the user chose.
			dlg.ShowDialog();
			if (UserExp.IsEnabled)
			{
				UserExp.Log(UEEventType.Command, UEEvent.EXPORT_PDF, null);
			}
			e.Handled = true;
		}

		private void ExportAsPdfCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = IsViewAvailable;
			e.Handled = true;
		}

		private void ExportAsHtmlCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			EndPhotoFrameEditing.DoIt();

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			saveFileDialog.DefaultExt = App.StrDict["strExportHtmDefExt"];
			saveFileDialog.Filter = App.StrDict["strExportHtmFilter"];

			// A cancelled dialog returns before logging and without setting Handled.
			if (!(saveFileDialog.ShowDialog() ?? false))
				return;

			if (!ActiveView.Document.ExportAsHTML(saveFileDialog.FileName))
			{
				StyleMessageBox.Show(App.StrDict["strUnableToSaveDocument"]);
			}
			// Logged even when the export fails, since logging follows the failure message rather
			// than replacing it.
			if (UserExp.IsEnabled)
			{
				UserExp.Log(UEEventType.Command, UEEvent.EXPORT_HTML, null);
			}
			e.Handled = true;
		}

		private void ExportAsHtmlCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = IsViewAvailable;
			e.Handled = true;
		}

		private void ExportAsJpgCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			EndPhotoFrameEditing.DoIt();

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			saveFileDialog.DefaultExt = App.StrDict["strExportJpgDefExt"];
			saveFileDialog.Filter = App.StrDict["strExportJpgFilter"];

			if (!(saveFileDialog.ShowDialog() ?? false))
				return;

			// Same flow as the HTML export: a cancel returns early, and a failure shows a message
			// but is still logged as an image export.
			if (!ActiveView.Document.ExportAsJPG(saveFileDialog.FileName))
			{
				StyleMessageBox.Show(App.StrDict["strUnableToSaveDocument"]);
			}
			if (UserExp.IsEnabled)
			{
				UserExp.Log(UEEventType.Command, UEEvent.EXPORT_IMAGE, null);
			}
			e.Handled = true;
		}

		private void ExportAsJpgCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = IsViewAvailable;
			e.Handled = true;
		}

		#endregion

		#region EditCommands

		public void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Only the Executed handlers check for a null view. They act only when the CanExecute
			// checks allowed the command, but a direct call with no view simply does nothing.
			if (ActiveView != null)
			{
				EndPhotoFrameEditing.DoIt();
				ActiveView.ClipboardController.DoCopy();
			}
		}

		private void CopyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Short-circuit evaluation keeps CanCopy from being called when no view is available.
			e.CanExecute = IsViewAvailable ? ActiveView.ClipboardController.CanCopy() : false;
			e.Handled = true;
		}

		public void CutCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (ActiveView != null)
			{
				EndPhotoFrameEditing.DoIt();
				ActiveView.ClipboardController.DoCut();
			}
		}

		private void CutCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (ActiveView != null) && ActiveView.ClipboardController.CanCut();
			e.Handled = true;
		}

		public void PasteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (ActiveView != null)
			{
				EndPhotoFrameEditing.DoIt();
				ActiveView.ClipboardController.DoPaste();
			}
		}

		private void PasteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = IsViewAvailable ? ActiveView.ClipboardController.CanPaste() : false;
			e.Handled = true;

			// Beyond enabling the command, this shows or hides a MenuItem passed as the parameter,
			// but only during text-body editing. The item is visible only when
			// IsBodyTextInEditMode returns true and leaves inTextEdit true; in other selection
			// modes its visibility is not changed.
			if (IsViewAvailable)
				if(SelectionType.TEXTBODYEDIT == ActiveView.SelectionType)
					if (e.Parameter is System.Windows.Controls.MenuItem)
					{
						System.Windows.Controls.MenuItem mi = e.Parameter as System.Windows.Controls.MenuItem;
						bool inTextEdit = true;
						if (ActiveView.TextController.IsBodyTextInEditMode(ref inTextEdit) && inTextEdit)
							mi.Visibility = Visibility.Visible;
						else
							mi.Visibility = Visibility.Collapsed;
					}
		}
		public  void PasteIntoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (ActiveView != null)
			{
				// Paste-into and delete-selection go straight to the controllers without calling
				// EndPhotoFrameEditing.
				ActiveView.ClipboardController.DoPasteInto();
			}
		}

		private void PasteIntoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ActiveView != null ? ActiveView.ClipboardController.CanPasteInto() : false;
			e.Handled = true;
		}
		public void DeleteSelectionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (ActiveView != null)
			{
				ActiveView.ObjectController.DoDeleteSelection();
			}
		}

		private void DeleteSelectionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ActiveView != null ? ActiveView.ObjectController.CanDeleteSelection() : false;
			e.Handled = true;
		}

        public void UndoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt(); 
                // After undo the toolbar and page thumbnails are refreshed so they match the
                // restored document.
                ActiveView.RedoUndoController.DoUndoLastCommand();
                UpdateToolbar();
                UpdateThumbnailControl();
            }
        }

		private void UndoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ActiveView != null ? ActiveView.RedoUndoController.CanUndo() : false;
			e.Handled = true;
		}

        public void RedoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt(); 
                // Redo is refreshed the same way as undo, so toolbar state and thumbnails follow
                // the reapplied change.
                ActiveView.RedoUndoController.DoRedoLastCommand();
                UpdateToolbar();
                UpdateThumbnailControl();
            }
        }


		private void RedoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ActiveView != null ? ActiveView.RedoUndoController.CanRedo() : false; 
            e.Handled = true;
        }

        public void SelectAllCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt(); 
                SelectAllType selectAllType = SelectAllType.NONE;

                // A null parameter selects with SelectAllType.NONE. Any other parameter must be a
                // boxed SelectAllType, or the cast throws.
                if (e.Parameter != null)
                {
                    selectAllType = (SelectAllType)e.Parameter;
                }

                ActiveView.ObjectController.DoSelectAll(selectAllType);
            }

            e.Handled = true;
        }

        #endregion


    }
}
