/*
 * A wizard page that shows one of twelve sets of envelope-feeding illustrations and lets the user
 * pick a line-up option. The host window calls SetVisibility. Showing the page runs
 * InitializeData, which first hides every image. It then reveals the left, center and right image
 * of one numbered set, chosen from the window's AddressInsert, PaperFedFrom and EnvelopeInsert
 * values, and selects the list entry that matches the window's LineUpPaper. The list's selection
 * handler updates a local copy, which is written back to the window only when the page is hidden.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MonetData.Enum.PrintingConfig;
using Image = System.Windows.Controls.Image;

namespace PAShell.Feature.Print.EnvelopeWizPages
{
    /// <summary>
    /// EnvelopeWizPage_4.xaml 的交互逻辑
    /// </summary>
    public partial class EnvelopeWizPage_4 : UserControl
    {
        /// <summary>
        /// Working copy of the line-up choice: it is loaded from the window on show, changed by the
        /// list selection, and copied back to the window on hide.
        /// </summary>
        private LineUpPaper _lineUpPaper;
        /// <summary>
        /// All 36 illustration images, built on first use by SetImagesAllCollapsed and reused
        /// afterwards.
        /// </summary>
        private List<Image> _listImage;
        /// <summary>
        /// Host wizard window that holds the shared settings; it must be set before the page is
        /// shown or hidden, because both paths read or write it without a null check.
        /// </summary>
        public EnvelopePrintingWizWindow PrintingWizWindow { get; set; }

        public EnvelopeWizPage_4()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the page from the window's settings each time the page is shown. The image set
        /// number is chosen by AddressInsert first, then PaperFedFrom, then the insert type. For
        /// example, FaceUp fed from Blow with EnvelopeBrink gives set 02, while a value other than
        /// FaceUp, not fed from Blow, with EnvelopeSelfSide gives set 12.
        /// </summary>
        private void InitializeData()
        {
            // Stops in the designer so no window settings are read there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Clears the previous sets first so only one set is visible after a settings change;
            // if EnvelopeInsert matches none of the three tested values, every image stays
            // collapsed.
            SetImagesAllCollapsed();

            EnvelopeInsert envelopeInsert = PrintingWizWindow.EnvelopeInsert;
            AddressInsert addressInsert = PrintingWizWindow.AddressInsert;
            PaperFedFrom paperFedFrom = PrintingWizWindow.PaperFedFrom;

            // Any AddressInsert other than FaceUp takes the second half, sets 07 to 12.
            if (addressInsert == AddressInsert.FaceUp)
            {
                // Any PaperFedFrom other than Blow uses the later three sets of this half.
                if (paperFedFrom == PaperFedFrom.Blow)
                {
                    if (envelopeInsert == EnvelopeInsert.EnvelopeFlap)
                    {
                        _imgLeft01.Visibility = Visibility.Visible;
                        _imgCenter01.Visibility = Visibility.Visible;
                        _imgRight01.Visibility = Visibility.Visible;
                    }
                    else if (envelopeInsert == EnvelopeInsert.EnvelopeBrink)
                    {
                        _imgLeft02.Visibility = Visibility.Visible;
                        _imgCenter02.Visibility = Visibility.Visible;
                        _imgRight02.Visibility = Visibility.Visible;
                    }
                    else if (envelopeInsert == EnvelopeInsert.EnvelopeSelfSide)
                    {
                        _imgLeft03.Visibility = Visibility.Visible;
                        _imgCenter03.Visibility = Visibility.Visible;
                        _imgRight03.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (envelopeInsert == EnvelopeInsert.EnvelopeFlap)
                    {
                        _imgLeft04.Visibility = Visibility.Visible;
                        _imgCenter04.Visibility = Visibility.Visible;
                        _imgRight04.Visibility = Visibility.Visible;
                    }
                    else if (envelopeInsert == EnvelopeInsert.EnvelopeBrink)
                    {
                        _imgLeft05.Visibility = Visibility.Visible;
                        _imgCenter05.Visibility = Visibility.Visible;
                        _imgRight05.Visibility = Visibility.Visible;
                    }
                    else if (envelopeInsert == EnvelopeInsert.EnvelopeSelfSide)
                    {
                        _imgLeft06.Visibility = Visibility.Visible;
                        _imgCenter06.Visibility = Visibility.Visible;
                        _imgRight06.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                if (paperFedFrom == PaperFedFrom.Blow)
                {
                    if (envelopeInsert == EnvelopeInsert.EnvelopeFlap)
                    {
                        _imgLeft07.Visibility = Visibility.Visible;
                        _imgCenter07.Visibility = Visibility.Visible;
                        _imgRight07.Visibility = Visibility.Visible;
                    }
                    else if (envelopeInsert == EnvelopeInsert.EnvelopeBrink)
                    {
                        _imgLeft08.Visibility = Visibility.Visible;
                        _imgCenter08.Visibility = Visibility.Visible;
                        _imgRight08.Visibility = Visibility.Visible;
                    }
                    else if (envelopeInsert == EnvelopeInsert.EnvelopeSelfSide)
                    {
                        _imgLeft09.Visibility = Visibility.Visible;
                        _imgCenter09.Visibility = Visibility.Visible;
                        _imgRight09.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (envelopeInsert == EnvelopeInsert.EnvelopeFlap)
                    {
                        _imgLeft10.Visibility = Visibility.Visible;
                        _imgCenter10.Visibility = Visibility.Visible;
                        _imgRight10.Visibility = Visibility.Visible;
                    }
                    else if (envelopeInsert == EnvelopeInsert.EnvelopeBrink)
                    {
                        _imgLeft11.Visibility = Visibility.Visible;
                        _imgCenter11.Visibility = Visibility.Visible;
                        _imgRight11.Visibility = Visibility.Visible;
                    }
                    else if (envelopeInsert == EnvelopeInsert.EnvelopeSelfSide)
                    {
                        _imgLeft12.Visibility = Visibility.Visible;
                        _imgCenter12.Visibility = Visibility.Visible;
                        _imgRight12.Visibility = Visibility.Visible;
                    }
                }
            }

            // Maps the window's choice onto the list: Line is index 0, ColumnAlignment is index 1,
            // and any other value falls to index 2.
            _lineUpPaper = PrintingWizWindow.LineUpPaper;
            if (_lineUpPaper == LineUpPaper.Line)
            {
                _lbxLineUpPaper.SelectedIndex = 0;
            }
            else if (_lineUpPaper == LineUpPaper.ColumnAlignment)
            {
                _lbxLineUpPaper.SelectedIndex = 1;
            }
            else
            {
                _lbxLineUpPaper.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// Collapses every illustration. The list is filled only once, in the order left images 01
        /// to 12, then center, then right, so later calls just loop over the cached 36 entries.
        /// </summary>
        public void SetImagesAllCollapsed()
        {
            if (_listImage == null)
            {
                _listImage = new List<Image>();
                _listImage.Add(_imgLeft01);
                _listImage.Add(_imgLeft02);
                _listImage.Add(_imgLeft03);
                _listImage.Add(_imgLeft04);
                _listImage.Add(_imgLeft05);
                _listImage.Add(_imgLeft06);
                _listImage.Add(_imgLeft07);
                _listImage.Add(_imgLeft08);
                _listImage.Add(_imgLeft09);
                _listImage.Add(_imgLeft10);
                _listImage.Add(_imgLeft11);
                _listImage.Add(_imgLeft12);

                _listImage.Add(_imgCenter01);
                _listImage.Add(_imgCenter02);
                _listImage.Add(_imgCenter03);
                _listImage.Add(_imgCenter04);
                _listImage.Add(_imgCenter05);
                _listImage.Add(_imgCenter06);
                _listImage.Add(_imgCenter07);
                _listImage.Add(_imgCenter08);
                _listImage.Add(_imgCenter09);
                _listImage.Add(_imgCenter10);
                _listImage.Add(_imgCenter11);
                _listImage.Add(_imgCenter12);

                _listImage.Add(_imgRight01);
                _listImage.Add(_imgRight02);
                _listImage.Add(_imgRight03);
                _listImage.Add(_imgRight04);
                _listImage.Add(_imgRight05);
                _listImage.Add(_imgRight06);
                _listImage.Add(_imgRight07);
                _listImage.Add(_imgRight08);
                _listImage.Add(_imgRight09);
                _listImage.Add(_imgRight10);
                _listImage.Add(_imgRight11);
                _listImage.Add(_imgRight12);
            }
            foreach (Image image in _listImage)
            {
                image.Visibility = Visibility.Collapsed;
            }
        }

        #region public methods
        /// <summary>
        /// Entry point for the wizard: sets this control's Visibility, then runs the show or hide
        /// logic. Visible reloads the page from the window, Hidden saves the line-up choice back,
        /// and Collapsed does neither.
        /// </summary>
        public void SetVisibility(Visibility visibility)
        {
            Visibility = visibility;
            if (Visibility == Visibility.Visible)
            {
                OnActive();
            }
            else if (Visibility == Visibility.Hidden)
            {
                KillActive();
            }
        }
        #endregion
        #region private methods
        private void OnActive()
        {
            InitializeData();
        }

        /// <summary>
        /// Pushes the local line-up choice to the window so that later pages see it.
        /// </summary>
        private void KillActive()
        {
            PrintingWizWindow.LineUpPaper = _lineUpPaper;
        }
        #endregion

        /// <summary>
        /// Maps the list index back to the enum, the reverse of the mapping in InitializeData;
        /// index -1 (no selection) or any index above 2 leaves the previous value in place.
        /// </summary>
        private void lbxLineUpPaper_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = _lbxLineUpPaper.SelectedIndex;
            if (index == 0)
            {
                _lineUpPaper = LineUpPaper.Line;
            }
            else if (index == 1)
            {
                _lineUpPaper = LineUpPaper.ColumnAlignment;
            }
            else if (index == 2)
            {
                _lineUpPaper = LineUpPaper.OddPageOrEvenPage;
            }
        }
    }
}
