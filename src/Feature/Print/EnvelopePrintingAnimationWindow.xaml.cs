/*
 * Shows a window that illustrates how to load an envelope for the printer named in PrinterName. On
 * load it hides all 36 illustration images, reads four envelope-printing settings for that printer
 * from EnvelopePrintingController, and makes at most one image visible. Three settings choose the
 * image row (01–12), and the LineUpPaper value chooses the column (Left, Center or Right).
 * PrinterName has to be assigned before the window loads, since every lookup uses it. The print
 * and cancel buttons end the window with DialogResult true or false for the caller.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Collections.Generic;

using MonetEngine.Controller;
using MonetData.Enum.PrintingConfig;

namespace PAShell.Feature.Print
{
    /// <summary>
    /// Interaction logic for EnvelopePrintingAnimationWindow.xaml
    /// </summary>
    public partial class EnvelopePrintingAnimationWindow : Window
    {
        #region Page Construction

        // 用来装动作图片的list
        private List<Image> _listImage = null;

        // 提供一个属性--用来获取打印机名称
        public string PrinterName { get; set; }

        #endregion

        #region EnvelopePrintingAnimationWindow

        /// <summary>
        /// 构造函数
        /// </summary>
        public EnvelopePrintingAnimationWindow()
        {
            // InitializeComponent assigns the named image fields; they stay null until it has run,
            // so SetImagesAllCollapsed must not be called earlier.
            InitializeComponent();
        }

        /// <summary>
        /// 将所有动作图片都隐藏
        /// </summary>
        public void SetImagesAllCollapsed()
        {
            // The list is built on the first call and reused afterwards. It holds the 36 images as
            // Left 01–12, Center 01–12 and Right 01–12, though the order does not matter because
            // every entry is treated the same.
            if (null == this._listImage)
            {
                this._listImage = new List<Image>();
                this._listImage.Add(this._imgLeft01);
                this._listImage.Add(this._imgLeft02);
                this._listImage.Add(this._imgLeft03);
                this._listImage.Add(this._imgLeft04);
                this._listImage.Add(this._imgLeft05);
                this._listImage.Add(this._imgLeft06);
                this._listImage.Add(this._imgLeft07);
                this._listImage.Add(this._imgLeft08);
                this._listImage.Add(this._imgLeft09);
                this._listImage.Add(this._imgLeft10);
                this._listImage.Add(this._imgLeft11);
                this._listImage.Add(this._imgLeft12);
                this._listImage.Add(this._imgCenter01);
                this._listImage.Add(this._imgCenter02);
                this._listImage.Add(this._imgCenter03);
                this._listImage.Add(this._imgCenter04);
                this._listImage.Add(this._imgCenter05);
                this._listImage.Add(this._imgCenter06);
                this._listImage.Add(this._imgCenter07);
                this._listImage.Add(this._imgCenter08);
                this._listImage.Add(this._imgCenter09);
                this._listImage.Add(this._imgCenter10);
                this._listImage.Add(this._imgCenter11);
                this._listImage.Add(this._imgCenter12);
                this._listImage.Add(this._imgRight01);
                this._listImage.Add(this._imgRight02);
                this._listImage.Add(this._imgRight03);
                this._listImage.Add(this._imgRight04);
                this._listImage.Add(this._imgRight05);
                this._listImage.Add(this._imgRight06);
                this._listImage.Add(this._imgRight07);
                this._listImage.Add(this._imgRight08);
                this._listImage.Add(this._imgRight09);
                this._listImage.Add(this._imgRight10);
                this._listImage.Add(this._imgRight11);
                this._listImage.Add(this._imgRight12);
            }

            // Collapsed rather than Hidden, so the hidden images take no layout space; after this
            // loop no image is visible until Window_Loaded turns one on.
            foreach (Image image in this._listImage)
            {
                image.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region Window related

        /// <summary>
        /// window loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 隐藏打印机所有动作图片
            this.SetImagesAllCollapsed();
          
            // 获取打印机的 进纸盒信息
            EnvelopeInsert paperFedFrom = EnvelopePrintingController.GetEnvelopePrintEnvelopeInsert(this.PrinterName);

            // 获取打印机的 打印纸对齐位置信息
            LineUpPaper lineUpPaper = EnvelopePrintingController.GetEnvelopePrintLineUpPaper(this.PrinterName);

            // 获取打印机的 地址打印位置信息
            AddressInsert addressPrintingPlace = EnvelopePrintingController.GetEnvelopePrintAddressInsert(this.PrinterName);

            // 获取打印机的 信封的插入位置
            PaperFedFrom envelopeInsertDirection = EnvelopePrintingController.GetEnvelopePrintPaperFedFrom(this.PrinterName);
            
            #region 根据上面获取到的内容控制图片的显示

            // The image number comes from three choices. AddressInsert.Front selects rows 01–06
            // and any other value selects rows 07–12. Within that half, PaperFedFrom.FrontSlot
            // selects the first three rows and any other value the next three. EnvelopeInsert
            // Tray1, Tray2 and SlotFeed then pick the first, second and third of those rows. For
            // example, Front with a non-FrontSlot value and Tray2 gives row 05.
            if (addressPrintingPlace == AddressInsert.Front)
            {
                // FrontSlot leads to rows 01–03; every other PaperFedFrom value falls to the else
                // branch with rows 04–06.
                if (envelopeInsertDirection == PaperFedFrom.FrontSlot)
                {
                    // An EnvelopeInsert value other than Tray1, Tray2 or SlotFeed matches no
                    // branch, so every image stays collapsed.
                    if (paperFedFrom == EnvelopeInsert.Tray1)
                    {
                        // LineUpPaper picks the column: Left, Center or Right shows the image of
                        // that name with the row chosen above, and any other LineUpPaper value
                        // shows nothing. Only one Visibility is set, so together with the earlier
                        // collapse at most one image appears.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            // Front address, FrontSlot and Tray1 with Left alignment give row 01
                            // in the left column.
                            this._imgLeft01.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter01.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight01.Visibility = Visibility.Visible;
                        }
                    }
                    else if (paperFedFrom == EnvelopeInsert.Tray2)
                    {
                        // Same column choice as for Tray1, one row lower: Tray2 here uses row 02.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft02.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter02.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight02.Visibility = Visibility.Visible;
                        }
                    }
                    else if (paperFedFrom == EnvelopeInsert.SlotFeed)
                    {
                        // SlotFeed is the third row of this group, 03.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft03.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter03.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight03.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    // The address is on the front but PaperFedFrom is not FrontSlot, so the same
                    // Tray1/Tray2/SlotFeed mapping is shifted by three, to rows 04, 05 and 06.
                    if (paperFedFrom == EnvelopeInsert.Tray1)
                    {
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft04.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter04.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight04.Visibility = Visibility.Visible;
                        }
                    }
                    else if (paperFedFrom == EnvelopeInsert.Tray2)
                    {
                        // Tray2 under a non-FrontSlot feed lands on row 05; for example, Right
                        // alignment shows _imgRight05.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft05.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter05.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight05.Visibility = Visibility.Visible;
                        }
                    }
                    else if (paperFedFrom == EnvelopeInsert.SlotFeed)
                    {
                        // SlotFeed here gives row 06, the last row of the front-address half.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft06.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter06.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight06.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            else//地址打印位置是背面
            {
                // Any AddressInsert other than Front reaches this half, which repeats the
                // front-side layout with every row number raised by six, so FrontSlot gives rows
                // 07–09.
                if (envelopeInsertDirection == PaperFedFrom.FrontSlot)
                {
                    // Tray1 maps to row 07, six more than the matching front-address row 01.
                    if (paperFedFrom == EnvelopeInsert.Tray1)
                    {
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft07.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter07.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight07.Visibility = Visibility.Visible;
                        }
                    }
                    else if (paperFedFrom == EnvelopeInsert.Tray2)
                    {
                        // Tray2 maps to row 08.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft08.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter08.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight08.Visibility = Visibility.Visible;
                        }
                    }
                    else if (paperFedFrom == EnvelopeInsert.SlotFeed)
                    {
                        // SlotFeed maps to row 09.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft09.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter09.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight09.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    // Neither Front nor FrontSlot gives rows 10–12, the last group. For example, a
                    // non-Front address with a non-FrontSlot feed, SlotFeed and Center shows
                    // _imgCenter12.
                    if (paperFedFrom == EnvelopeInsert.Tray1)
                    {
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft10.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter10.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight10.Visibility = Visibility.Visible;
                        }
                    }
                    else if (paperFedFrom == EnvelopeInsert.Tray2)
                    {
                        // Tray2 maps to row 11.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft11.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter11.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight11.Visibility = Visibility.Visible;
                        }
                    }
                    else if (paperFedFrom == EnvelopeInsert.SlotFeed)
                    {
                        // SlotFeed maps to row 12, the highest row, matching the twelve images per
                        // column kept in the list.
                        if (lineUpPaper == LineUpPaper.Left)
                        {
                            this._imgLeft12.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Center)
                        {
                            this._imgCenter12.Visibility = Visibility.Visible;
                        }
                        else if (lineUpPaper == LineUpPaper.Right)
                        {
                            this._imgRight12.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// The caller sees true from ShowDialog; this handler does nothing else.
        /// </summary>
        private void OnPrint(object sender, RoutedEventArgs e)
        {
            // 关闭当前窗体
            this.DialogResult = true;
        }

        /// <summary>
        /// False makes ShowDialog return false, so the caller can tell the user backed out.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion
    }
}
