/*
 * Starts the application. It registers serial IDs and enforces a single instance in the "PE"
 * configuration. It then merges a skin and a string dictionary into the application resources and
 * shows a splash image chosen from the configuration and the assembly title, before creating and
 * showing the main Shell. When the ESD config value is true, it fills the static settings of the
 * ESD image processor, starts its thumbnail thread, and passes the flag to GlobalContext and
 * Shell. The template, blank-template and graphic libraries load their favorites and search
 * indexes, the graphic ones through delegate calls on pool threads that share one completion
 * callback.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Xaml;
using System.Reflection;
using System.Runtime.Remoting ;
using System.Runtime.Remoting.Messaging;

using MonetDrawingUtils;

using Telranix.ContentBrowser.Extension ;
using PAShell.PASystem ;

namespace PAShell
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		public static StrExtractor StrDict = new StrExtractor( );
		/// <summary>
		/// False until OnStartup finds the ESD config value parsed as true, and from then on it
		/// holds that result for the rest of the run.
		/// </summary>
		public static bool ESDVersion = false;

		private static Shell _shell;
		
		/// <summary>
		/// Order matters: serial handling and the single-instance check run before anything loads,
		/// resources are merged before the Shell is built so its styles resolve, and the splash
		/// stays up because Show(false) turns off auto-close, until the Shell is visible.
		/// </summary>
		protected override void OnStartup(StartupEventArgs e)
		{
			HandleSN ( ) ;

			// Only the "PE" configuration enforces one running instance, and a second copy shuts
			// down and returns before loading resources or creating the Shell.
			if (  PASystem.ConfigReader.AssemblyConfiguration == "PE" && OneInstanceApp.IsAlreadyRunning ( ) )
			{
				Application.Current.Shutdown ( );
				return ;
			}

			string skinFile = string.Format ( "/PrintArtist;component/Resources/Design1.xaml" ) ;
			string langFile = string.Format ( "/PrintArtist;component/Resources/Strings.xaml" ) ;
			string splashFile = "Resources/Images/Design1/splash.png";
          
			if ( PASystem.ConfigReader.AssemblyConfiguration == "PE" )
			{
				skinFile = string.Format ( "/PrintArtist;component/Resources/NGPESkin.xaml" ) ;
				splashFile = "Resources/Images/Design1/splash_PS.png";
			}

			// These title checks are independent ifs, so when a title contains several of the
			// substrings, the last matching check decides the splash image.
			if ( PASystem.ConfigReader.AssemblyTitle.Contains ( "Essentials" ) )
			{
				splashFile = "Resources/Images/Design1/PAE_Splash.png";
			}

			if ( PASystem.ConfigReader.AssemblyTitle.Contains ( "T-Shirt" ) )
			{
				splashFile = "Resources/Images/Design1/TS_Splash.png";
			}

			if ( PASystem.ConfigReader.AssemblyTitle.Contains ( "Photo Projects" ) )
			{
				splashFile = "Resources/Images/PP2_Splash.png";
			}

			if ( PASystem.ConfigReader.AssemblyTitle.Contains ( "Creativity Suite" ) )
			{
				splashFile = "Resources/Images/Design1/splash_PCS.png";
			}

			if ( PASystem.ConfigReader.AssemblyTitle.Contains ( "Photo Studio" ) )
			{
				splashFile = "Resources/Images/Design1/PAPS_Splash.png";
			}

			if (PASystem.ConfigReader.AssemblyTitle.Contains("Collages"))
			{
				splashFile = "Resources/Images/Design1/PACCM_Splash.png";
			}

			// Paper size changes only the string dictionary: A4 selects the alternate strings file
			// and leaves the skin choice alone.
			if (PASystem.ConfigReader.PaperSizeIsA4())
			{
			 langFile = string.Format ( "/PrintArtist;component/Resources/Strings-UK.xaml" ) ; 
			}

			Uri skin = new Uri ( skinFile, UriKind.Relative ) ;
			// LoadComponent is cast with as, so a resource that is not a ResourceDictionary gives
			// null here rather than throwing.
			ResourceDictionary skinResDict = Application.LoadComponent ( skin ) as ResourceDictionary ;
			Current.Resources.MergedDictionaries.Add ( skinResDict ) ;

			Uri lang = new Uri ( langFile, UriKind.Relative ) ;
			ResourceDictionary langResDict = Application.LoadComponent ( lang ) as ResourceDictionary ;
			Current.Resources.MergedDictionaries.Add ( langResDict ) ;

			SplashScreen splashScreen = new SplashScreen ( splashFile ) ;
			splashScreen.Show ( false ) ;

			base.OnStartup ( e ) ;

			string esd = PASystem.ConfigReader.GetConfigValue ( PASystem.ConfigReader.ESDVersion ) as string ;
			// Convert.ToBoolean accepts "true" or "false" in any letter case, and other non-empty
			// text throws FormatException, while a missing or empty value leaves ESDVersion false.
			if ( !string.IsNullOrEmpty ( esd ) && Convert.ToBoolean ( esd ) )
			{
				ESDVersion = true ;


				ESDInitalization ( ) ;
			}

			// Both are assigned whether or not ESD is on, so they carry the final flag in either
			// case.
			GlobalContext.ESD = ESDVersion ;
			Shell.ESDVersion = ESDVersion ;

			// This sets the UI culture of the startup thread only, and threads used by the async
			// loaders below are not affected.
			Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo ( "en-US" ) ;

			string favTemplateFile = ConfigReader.GetAppDataFileName ( ConfigReader.FavoriteTemplateFileName ) ;
			// Path.Combine returns the second part unchanged if it is already rooted, and
			// otherwise places the file name under the local application data folder.
			favTemplateFile = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.LocalApplicationData ), favTemplateFile ) ;
			if ( GlobalContext.TemplateRoot != null )
			{
				( GlobalContext.TemplateRoot as DiskCategoryItem ).AsyncLoadSearchIndex ( ) ;
				( GlobalContext.TemplateRoot as DiskCategoryItem ).LoadFavorites ( favTemplateFile ) ;
			}

			// The general graphic library loads on a pool thread, and the large library loads only
			// for ESD builds outside the "PE" configuration.
			AsyncLoadGraphic ( ) ;
			if ( ESDVersion && PASystem.ConfigReader.AssemblyConfiguration != "PE")
			{
				AsyncLoadLargeGraphic ( ) ;
			}

			string favBlankTemplateFile = ConfigReader.GetAppDataFileName ( ConfigReader.FavoriteBlankTemplateFileName ) ;
			favBlankTemplateFile = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.LocalApplicationData ), favBlankTemplateFile ) ;
			( GlobalContext.BlankTemplateRoot as DiskCategoryItem ).AsyncLoadSearchIndex ( ) ;
			( GlobalContext.BlankTemplateRoot as DiskCategoryItem ).LoadFavorites ( favBlankTemplateFile ) ;            

			// The Shell gets the raw command-line arguments, and the splash closes with a zero
			// fade only after the Shell window is shown.
			_shell = new Shell ( e.Args ) ;
			_shell.Show ( ) ;
			splashScreen.Close ( new TimeSpan ( 0, 0, 0 ) ) ;
		}

		/// <summary>
		/// Points the resolver singleton at the configuration registry root and registers two
		/// candidate serial IDs, then reports whether the run is a trial.
		/// </summary>
		private static bool HandleSN ( )
		{
			SNResolverV3.Instance.SetRegistryRoot ( PASystem.ConfigReader.ConfigRoot ) ;
			SNResolverV3.Instance.AddPossibleSerialID ( PASystem.ConfigReader.SerialIdPlatinum, "SERIAL-ID-PLATINUM-PLACEHOLDER" ) ;
			SNResolverV3.Instance.AddPossibleSerialID ( PASystem.ConfigReader.SerialIdGold, "SERIAL-ID-GOLD-PLACEHOLDER" ) ;

			return SNResolverV3.Instance.IsTrialVersion ;
		}

		private void ESDInitalization ( )
		{
			// Runs only when ESDVersion is true, and copies each setting from configuration into
			// the processor's static fields before its thumbnail thread starts.
			ESDImageProcessor.ESDImgProcessor.ConfigRoot = PASystem.ConfigReader.ConfigRoot ;
			ESDImageProcessor.ESDImgProcessor.appFolder = PASystem.ConfigReader.GetConfigValue ( ConfigReader.ApplicationKey ) as string ;
			// Appends the part of ConfigRoot from its first backslash onward to the local
			// application data path, plus a trailing backslash, so a root of "A\B" gives the
			// suffix "\B\"; a root with no backslash makes IndexOf return -1 and Substring throw.
			ESDImageProcessor.ESDImgProcessor.userFolder = Environment.GetFolderPath ( Environment.SpecialFolder.LocalApplicationData ) + ConfigReader.ConfigRoot.Substring ( ConfigReader.ConfigRoot.IndexOf ( '\\' ) ) + "\\";
			ESDImageProcessor.ESDImgProcessor.graphicFolder = PASystem.ConfigReader.GetConfigValue ( ConfigReader.GraphicsKey ) as string;
			ESDImageProcessor.ESDImgProcessor.lgGraphicFolder = PASystem.ConfigReader.GetConfigValue ( ConfigReader.LargeGraphicsKey ) as string;
            ESDImageProcessor.ESDImgProcessor.xPathLink = PASystem.ConfigReader.PathLinkXpath;
			ESDImageProcessor.ESDImgProcessor.xPhotoPathLink = PASystem.ConfigReader.PhotoPathLinkXpath;
			ESDImageProcessor.ESDImgProcessor.templateExtension = PASystem.ConfigReader.templateExtension;
			ESDImageProcessor.ESDImgProcessor.fileTypes = PASystem.ConfigReader.fileTypes;
			ESDImageProcessor.ESDImgProcessor.zipfileTypes = PASystem.ConfigReader.zipfileTypes;
            ESDImageProcessor.ESDImgProcessor.productID = PASystem.ConfigReader.ProductID;
			ESDImageProcessor.ESDImgProcessor.pWebserviceURL = PASystem.ConfigReader.GetConfigValue(PASystem.ConfigReader.PrimaryWebURL) as string;
			ESDImageProcessor.ESDImgProcessor.sWebserviceURL = PASystem.ConfigReader.GetConfigValue(PASystem.ConfigReader.SecondaryWebURL) as string;
			ESDImageProcessor.ESDImgProcessor.thumNumPerDW = PASystem.ConfigReader.GetthumbNumPerDownload();
			ESDImageProcessor.ESDImgProcessor.productLine = PASystem.ConfigReader.GetConfigValueString(ConfigReader.DeveloperSubKey, ConfigReader.ProductLineKey);

            //Activates thumbnail process execution deligate
            ESDImageProcessor.ESDImgProcessor es_img = new ESDImageProcessor.ESDImgProcessor();
            es_img.StartUpdateThumbnailThread();
		}

		// Persist the global context object on exit
		protected override void OnExit ( ExitEventArgs e )
		{
			GlobalContext.DependencySettings.Save ( ) ;
			base.OnExit ( e );
		}

		/// <summary>
		/// Null until OnStartup creates the Shell, and it stays null if startup returned early for
		/// a second instance.
		/// </summary>
		public static Shell Shell
		{
			get { return _shell ; }
		}

		private void App_Deactivated ( object sender, EventArgs e )
		{

		}

		/// <summary>
		/// Both loaders use this one delegate type, so a single completion callback can recover
		/// either delegate.
		/// </summary>
		private delegate void AsyncLoadGraphicDelegate ( ) ;
		private void AsyncLoadGraphic ( )
		{
			AsyncLoadGraphicDelegate d = new AsyncLoadGraphicDelegate ( AsyncLoadGraphicThread ) ;
			// BeginInvoke runs the loader on a thread-pool thread and returns at once, so startup
			// continues while favorites and the search index load.
			d.BeginInvoke ( new AsyncCallback ( AsyncLoadGraphicThread_Completed ), null );

		}

		private void AsyncLoadGraphicThread ( )
		{
			// Loads favorites before starting the search index load, the reverse of the order used
			// for the template roots, and a null GraphicRoot skips both.
			string libraryFile = PASystem.ConfigReader.GetAppDataFileName ( ConfigReader.FavoriteLibraryFileName ) ;
            libraryFile = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.LocalApplicationData ), libraryFile ) ;
			if (GlobalContext.GraphicRoot != null)
			{
				(GlobalContext.GraphicRoot as DiskCategoryItem).LoadFavorites(libraryFile);
				(GlobalContext.GraphicRoot as DiskCategoryItem).AsyncLoadSearchIndex();
			}
		}

		private void AsyncLoadLargeGraphic ( )
		{
			AsyncLoadGraphicDelegate d = new AsyncLoadGraphicDelegate ( AsyncLoadLargeGraphicThread ) ;
			d.BeginInvoke ( new AsyncCallback ( AsyncLoadGraphicThread_Completed ), null );
		}

		private void AsyncLoadLargeGraphicThread ( )
		{
			string libraryFile = PASystem.ConfigReader.GetAppDataFileName ( ConfigReader.FavoriteLargeLibraryFileName ) ;
			libraryFile = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.LocalApplicationData ), libraryFile ) ;
			// For the large library only favorites are loaded, and no search index load is
			// started.
			if (GlobalContext.LargeGraphicRoot!=null)
			{
				(GlobalContext.LargeGraphicRoot as DiskCategoryItem).LoadFavorites(libraryFile);
			}
		}
		
		/// <summary>
		/// EndInvoke completes the call and rethrows on this pool thread any exception the loader
		/// raised; the cast through AsyncResult works because both loaders were started through
		/// AsyncLoadGraphicDelegate.
		/// </summary>
		private void AsyncLoadGraphicThread_Completed ( IAsyncResult iar )
		{
			AsyncResult result = ( iar as AsyncResult ) ;
			AsyncLoadGraphicDelegate d = result.AsyncDelegate as AsyncLoadGraphicDelegate ;
			d.EndInvoke ( iar ) ;

		}
	}
}
