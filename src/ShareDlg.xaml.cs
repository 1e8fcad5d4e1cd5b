/*
 * Offers a choice of sharing targets and can publish the active design as a single image. The
 * Facebook and e-mail buttons record a share type and close, leaving the caller to read ShareType
 * and act on it. The upload handler saves the document's pages as JPEG files. When there are
 * several, CombineImages joins them side by side into the temporary file, and the Facebook wizard
 * then starts with either that file or the single page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media.Effects;
using MonetData;
using MonetEngine;
using MonetFramework;
using Telranix.ContentBrowser.Extension.LibraryItems;
using System.Collections.Specialized;


namespace PAShell
{
    /// <summary>
    /// ShareDialog.xaml
    /// </summary>
    public partial class ShareDialog : Window
    {
        /// <summary>
        /// Set to 1, 2 or 3 by the share buttons just before closing; it stays 0 if the window is
        /// closed any other way.
        /// </summary>
        public int ShareType;

        public ShareDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Combine image files side by side into a single image
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private Bitmap CombineImages(StringCollection files)
        {
            List<Bitmap> images = new List<Bitmap>();
            Bitmap finalImage = null;

            try
            {
                int width = 0;
                int height = 0;

                // Width is the sum of the widths and height the tallest height: pages of 800x600
                // and 400x700 give a 1200x700 image.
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
                    // Shorter images leave uncovered space below them, which stays black; in the
                    // example the second page leaves a 400x100 strip.
                    g.Clear(Color.Black);

                    int offset = 0;
                    foreach (Bitmap image in images)
                    {
                        // Each image is drawn at its own size, starting where the previous one
                        // ended.
                        g.DrawImage(image, new Rectangle(offset, 0, image.Width, image.Height));
                        offset += image.Width;
                    }
                }

                return finalImage;
            }
            catch (Exception ex)
            {
                // On failure the partly built result is disposed before rethrowing, so a caller
                // receives a bitmap only when combining succeeded, and then owns it.
                if (finalImage != null)
                    finalImage.Dispose();

                throw ex;
            }
            finally
            {
                // A bitmap loaded from a file keeps that file open until disposed; the finally
                // block releases the sources whether or not combining succeeded, which lets the
                // caller delete them afterwards.
                foreach (Bitmap image in images)
                {
                    image.Dispose();
                }
            }
        }

        private void OnUploadToFacebook(object sender, RoutedEventArgs e)
        {
            // GetTempFileName creates an empty file on disk and returns its path, so the path can
            // serve as the save target below.
            string outFile = System.IO.Path.GetTempFileName();

            string errMsg = App.StrDict["strUnablecreateeCardtoFacebook"];

            string facebookMsg = App.StrDict["strFacebook"];
            if (string.IsNullOrEmpty(outFile))
            {
                PAShell.CommonWindow.StyleMessageBox.Show(errMsg, facebookMsg);
                return;
            }

            if (!File.Exists(outFile))
            {
                PAShell.CommonWindow.StyleMessageBox.Show(errMsg, facebookMsg);
                return;
            }

            //Save Pages as JPEGs.
            MonetDocument monetDoc = MonetApplication.Me.ActiveView.Document;
            StringCollection outFiles = new StringCollection();
            // After this call outFiles lists the page images whose paths are used below.
            monetDoc.SaveAsJPEGs(outFile, outFiles);

            //Combine the page images to single image file
            if (outFiles.Count > 1)
            {
                // Several pages are merged and written over the temporary file, so the wizard
                // receives one path.
                Bitmap image = CombineImages(outFiles);
                image.Save(outFile, System.Drawing.Imaging.ImageFormat.Jpeg);
                image.Dispose();

                StringCollection fileName = new StringCollection();
                fileName.Add(outFile);
                ShareModule.Facebook.FacebookWizard.StartWizard(this, fileName, false, true);

                // The page files are deleted once the wizard call returns, which works because
                // CombineImages has already released them; the combined image remains in outFile.
                foreach (string fileToDelete in outFiles)
                {
                    if (File.Exists(fileToDelete))
                    {
                        File.Delete(fileToDelete);
                    }
                }                
            }
            else
            {
                // A single page is passed on as saved, without being decoded and re-encoded.
                ShareModule.Facebook.FacebookWizard.StartWizard(this, outFiles, false, true);    
            }
        }

        private void btnFacebook_Click(object sender, RoutedEventArgs e)
        {
            this.ShareType = 1;
            Close();
        }

        private void btnEmail_Click(object sender, RoutedEventArgs e)
        {
            this.ShareType = 2;
            Close();
        }

        private void btnYouTube_Click(object sender, RoutedEventArgs e)
        {
            this.ShareType = 3;
            Close();
        }
    }
}
