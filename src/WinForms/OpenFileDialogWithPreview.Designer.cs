using System.Windows.Forms;
using FileDialogExtenders;

namespace PAShell.WinForms
{
 partial class OpenFileDialogWithPreview
 {
  private System.ComponentModel.IContainer components = null ;
  private System.Windows.Forms.PictureBox pbxPreview ;
  private System.Windows.Forms.GroupBox groupBox ;
  private System.Windows.Forms.CheckBox _chkOpenCopy ;
  private System.Windows.Forms.Label label1 ;

  protected override void Dispose ( bool disposing )
  {
   if ( disposing && ( components != null ) )
   {
    components.Dispose ( ) ;
   }
   base.Dispose ( disposing ) ;
  }

  private void InitializeComponent ( )
  {
   this.pbxPreview = new System.Windows.Forms.PictureBox ( ) ;
   this.groupBox = new System.Windows.Forms.GroupBox ( ) ;
   this._chkOpenCopy = new System.Windows.Forms.CheckBox ( ) ;
   this.label1 = new System.Windows.Forms.Label ( ) ;
   ( ( System.ComponentModel.ISupportInitialize ) ( this.pbxPreview ) ).BeginInit ( ) ;
   this.groupBox.SuspendLayout ( ) ;
   this.SuspendLayout ( ) ;
   // 
   // pbxPreview
   // 
   this.pbxPreview.Dock = System.Windows.Forms.DockStyle.Fill ;
   this.pbxPreview.Location = new System.Drawing.Point ( 3, 16 ) ;
   this.pbxPreview.MaximumSize = new System.Drawing.Size ( 256, 256 ) ;
   this.pbxPreview.Name = "pbxPreview" ;
   this.pbxPreview.Size = new System.Drawing.Size ( 254, 242 ) ;
   this.pbxPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom ;
   this.pbxPreview.TabIndex = 4 ;
   this.pbxPreview.TabStop = false ;
   // 
   // groupBox
   // 
   this.groupBox.Controls.Add ( this.pbxPreview ) ;
   this.groupBox.Location = new System.Drawing.Point ( 8, 42 ) ;
   this.groupBox.Name = "groupBox" ;
   this.groupBox.Size = new System.Drawing.Size ( 260, 261 ) ;
   this.groupBox.TabIndex = 2 ;
   this.groupBox.TabStop = false ;
   this.groupBox.Text = "Preview" ;
   // 
   // _chkOpenCopy
   // 
   this._chkOpenCopy.AutoSize = true ;
   this._chkOpenCopy.Location = new System.Drawing.Point ( 15, 318 ) ;
   this._chkOpenCopy.Name = "_chkOpenCopy" ;
   this._chkOpenCopy.Size = new System.Drawing.Size ( 87, 17 ) ;
   this._chkOpenCopy.TabIndex = 3 ;
   this._chkOpenCopy.Text = "Open a copy" ;
   this._chkOpenCopy.UseVisualStyleBackColor = true ;
   // 
   // label1
   // 
   this.label1.Location = new System.Drawing.Point ( 12, 340 ) ;
   this.label1.Name = "label1" ;
   this.label1.Size = new System.Drawing.Size ( 254, 41 ) ;
   this.label1.TabIndex = 4 ;
   this.label1.Text = "This will copy all the information in the project into a new, untitled project." ;
   // 
   // OpenFileDialogWithPreview
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF ( 6F, 13F ) ;
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font ;
   this.Controls.Add ( this.label1 ) ;
   this.Controls.Add ( this._chkOpenCopy ) ;
   this.Controls.Add ( this.groupBox ) ;
   this.Name = "OpenFileDialogWithPreview" ;
   this.Size = new System.Drawing.Size ( 276, 394 ) ;
   this.HelpRequested += new System.Windows.Forms.HelpEventHandler ( this.MyOpenFileDialogControl_HelpRequested ) ;
   this.EventFileNameChanged += new FileDialogControlBase.PathChangedEventHandler ( this.MyOpenFileDialogControl_FileNameChanged ) ;
   this.EventFolderNameChanged += new FileDialogControlBase.PathChangedEventHandler ( this.MyOpenFileDialogControl_FolderNameChanged ) ;
   ( ( System.ComponentModel.ISupportInitialize ) ( this.pbxPreview ) ).EndInit ( ) ;
   this.groupBox.ResumeLayout ( false ) ;
   this.ResumeLayout ( false ) ;
   this.PerformLayout ( ) ;
  }
 }
}
