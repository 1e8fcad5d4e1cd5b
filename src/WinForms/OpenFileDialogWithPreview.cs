/*
 * Extends a file-dialog control with a preview pane and an "Open a copy" checkbox, and the
 * designer wires the file-name, folder-name and help events to the handlers here. Selecting a .lyt
 * or .pra file pulls a base64 thumbnail out of the file's text and shows it, and a folder change
 * clears the preview. When InitialDirectory is set, it is passed to the dialog before the dialog
 * is prepared.
 */
using System;
using System.Windows.Forms;
using FileDialogExtenders;

namespace PAShell.WinForms
{
 public partial class OpenFileDialogWithPreview : FileDialogControlBase
 {
  public OpenFileDialogWithPreview ( )
  {
   InitializeComponent ( ) ;
  }

  public bool OpenCopy
  {
   // Returns false when the checkbox has not been created.
   get { bool openCopy = false; if ( _chkOpenCopy != null ) { openCopy = _chkOpenCopy.Checked ; } return openCopy ; }
  }

  public string InitialDirectory
  {
   get ;
   set ;
  }


  private Shell Shell
  {
   get { Shell shell = ( Shell ) MonetFramework.MonetApplication.Me.MainWindow ; return shell ; }
  }

  protected override void OnPrepareMSDialog ( )
  {
   // A null or empty InitialDirectory keeps the dialog's default folder, and a set value is copied
   // before base.OnPrepareMSDialog runs.
   if ( !string.IsNullOrEmpty ( this.InitialDirectory ) )
   {
    this.FileDlgInitialDirectory = this.InitialDirectory ;
   }

   base.OnPrepareMSDialog ( ) ;
  }

  private void MyOpenFileDialogControl_FileNameChanged ( IWin32Window sender, string filePath )
  {
   // Disposing the previous image frees its GDI resources before the reference is dropped, and the
   // preview is cleared even when the new file has no thumbnail.
   if ( pbxPreview.Image != null )
   {
    pbxPreview.Image.Dispose ( ) ;
   }
   pbxPreview.Image = null ;

   // ToLower makes the extension check ignore letter case, so "A.LYT" also gets a preview.
   if ( filePath.ToLower().EndsWith ( ".lyt" ) || filePath.ToLower().EndsWith ( ".pra" ) )
   {
    ShowThumbnail ( filePath ) ;
   }
  }

  private void MyOpenFileDialogControl_FolderNameChanged ( IWin32Window sender, string filePath )
  {
   if ( pbxPreview.Image != null )
   {
    pbxPreview.Image.Dispose ( ) ;
   }
   pbxPreview.Image = null ;
  }

  private void MyOpenFileDialogControl_HelpRequested ( object sender, HelpEventArgs hlpevent )
  {
   int CHM_Chapter = 170 ;

   Win32Helpers.ShowContextHelp ( this.Handle, CHM_Chapter ) ;
  }

  private void ShowThumbnail ( string filePath )
  {
   if ( !System.IO.File.Exists ( filePath ) )
   {
    return ;
   }

   string fileText = System.IO.File.ReadAllText ( filePath ) ;
   string startElement = "<stream Index=\"512\">" ;
   string endElement = "</stream>" ;

   int startIndex = fileText.IndexOf ( startElement ) ;
   // A marker found at position 0 also counts as absent, because the test is <= 0 rather than < 0.
   if ( startIndex <= 0 )
   {
    return ;
   }

   startIndex = startIndex + startElement.Length ;

   // The end marker is searched for only after the opening one, so the length endIndex -
   // startIndex covers just the payload between them.
   int endIndex = fileText.IndexOf ( endElement, startIndex ) ;
   if ( endIndex <= 0 )
   {
    return ;
   }

   fileText = fileText.Substring ( startIndex, endIndex - startIndex ) ;

   Base64Decoder decoder = new Base64Decoder ( fileText.ToCharArray ( ) ) ;
   byte[] block = decoder.GetDecoded ( ) ;
   System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter ( ) ;
   System.Drawing.Image image = (System.Drawing.Image)converter.ConvertFrom ( block ) ;

   // Copying into a new Bitmap lets the decoded image be disposed here while the preview keeps its
   // own copy.
   System.Drawing.Bitmap btmap = new System.Drawing.Bitmap ( image ) ;
   image.Dispose ( ) ;

   pbxPreview.Image = btmap ;
  }
 }
}
