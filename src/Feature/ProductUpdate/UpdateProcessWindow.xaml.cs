/*
 * Runs the download of a product update inside a modal progress window and reports the outcome
 * through DialogResult. On load the window shows an optional web banner and starts the updater's
 * downloader with the UpdateInfo passed to the constructor. Progress events move the bar and the
 * percentage text, and the completion event sets DialogResult to true or false. The Cancel button
 * and a close started by the user both go through StopBackgroundWorker, which requests
 * cancellation, detaches both handlers and sets DialogResult to false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using NovaUpdateService;

namespace PAShell.Feature.ProductUpdate
{
    /// <summary>
    /// Interaction logic for UpdateProcessWindow.xaml
    /// </summary>
    public partial class UpdateProcessWindow : Window
    {
        private UpdateInfo _updateInfo;
        private ProductUpdater _productUpdater;
        
        public UpdateProcessWindow(UpdateInfo updateInfo)
        {
            _updateInfo = updateInfo;
            _productUpdater = new ProductUpdater();
            InitializeComponent();
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            InitBanner();
            StartBackgroundWorker();
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // DialogResult is still unset only when the user closes the window, not the completion
            // handler or StopBackgroundWorker, so only that case cancels the download here.
            if (!DialogResult.HasValue)
            {
                StopBackgroundWorker();
                e.Cancel = false;
            }
        }

        private void StopBackgroundWorker()
        {
            updateStatus.Text = App.StrDict["strCanceling"];
            _productUpdater.Downloader.CancelAsync();
            // Detaching the handlers keeps a late progress or completion event from touching the
            // UI or overwriting DialogResult after cancellation.
            _productUpdater.Downloader.ProgressChanged -= OnDownloadProgressChanged;
            _productUpdater.Downloader.RunWorkerCompleted -= OnDownloadCompleted;
            DialogResult = false;
        }

        private void StartBackgroundWorker()
        {
            _productUpdater.Downloader.ProgressChanged += OnDownloadProgressChanged;
            _productUpdater.Downloader.RunWorkerCompleted += OnDownloadCompleted;
            _productUpdater.Downloader.RunWorkerAsync(_updateInfo);
        }

        private void OnDownloadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A null result or false counts as failure; only a boxed true marks the download as
            // done.
            if (e.Result != null && (bool)e.Result)
            {
                updateStatus.Text = App.StrDict["strDownloadDone"];
                updateProgressBar.Value = updateProgressBar.Maximum;
                updatePercentage.Text = "100%";
                DialogResult = true;
            }
            else
            {
                updateStatus.Text = App.StrDict["strDownloadFailed"];
                DialogResult = false;
            }
        }

        private void OnDownloadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (sender != null)
            {
                updateProgressBar.Value = e.ProgressPercentage;
                // The fraction is rounded to three decimals before scaling, so the text shows at
                // most one decimal place, e.g. 1 of a maximum of 3 gives 0.333 and about 33.3%.
                updatePercentage.Text = String.Format("{0}%", Math.Round(updateProgressBar.Value / updateProgressBar.Maximum, 3) * 100);
            }
        }

        private void InitBanner()
        {
            // The banner appears only when the update info supplies a URL; otherwise banneHost
            // keeps the visibility given in XAML.
            if (!String.IsNullOrEmpty(_updateInfo.BannerURL))
            {
                WindowsFormsHost host = new WindowsFormsHost();
                host.HorizontalAlignment = HorizontalAlignment.Stretch;
                host.VerticalAlignment = VerticalAlignment.Stretch;
                // A WinForms WebBrowser is hosted through WindowsFormsHost so a web page can
                // render inside this WPF window.
                System.Windows.Forms.WebBrowser wb = new System.Windows.Forms.WebBrowser();
                wb.Navigate(_updateInfo.BannerURL);
                wb.ScrollBarsEnabled = false;
                host.Child = wb;
                banneHost.Child = host;
                banneHost.Visibility = Visibility.Visible;
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            StopBackgroundWorker();
        }
    }
}
