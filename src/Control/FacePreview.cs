/*
 * Shows one item of a list at a time as the DataContext of the content element. Previous and next
 * buttons step through the list without wrapping. Setting ItemsSource moves to the first item, or
 * to -1 when the list is null or empty. Every change of position goes through Update, which also
 * shows the buttons and name label only when there are at least two items. Double-clicking raises
 * FaceMouseDoubleClick with the control as sender.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections;

namespace PAShell.Control
{
    /// <summary>
    /// Interaction logic for FacePreview.xaml
    /// </summary>
    public partial class FacePreview : UserControl
    {
        #region Fields

        IList _itemsSource;
        /// <summary>
        /// Holds -1 when there is no current item; otherwise it is an index into _itemsSource.
        /// </summary>
        int _curIdx = -1;

        #endregion

        #region Constructor

        public FacePreview()
        {
            InitializeComponent();
        }

        #endregion

        #region Custom event

        public event MouseButtonEventHandler FaceMouseDoubleClick;

        #endregion

        #region Custom property

        public IList ItemsSource
        {
            get { return this._itemsSource; }
            set
            {
                this._itemsSource = value;
                this._curIdx = this.HasItems ? 0 : -1;
                this.Update();
            }
        }

        bool HasItems
        {
            get { return this._itemsSource != null && this._itemsSource.Count > 0; }
        }
        #endregion

        #region Event handlers

        private void Update()
        {
            //update data context
            if (this.HasItems && this._curIdx >= 0 && this._curIdx < this.ItemsSource.Count)
            {
                // The index is reset only in the ItemsSource setter, so this bounds check keeps a
                // list that shrank later from being read out of range; in that case nothing is
                // shown.
                this.content.DataContext = this.ItemsSource[this._curIdx];
            }
            else
            {
                this.content.DataContext = null;
            }

            if (this.HasItems && this.ItemsSource.Count > 1)
            {
                this.Btn_Left.Visibility = Visibility.Visible;
                this.Btn_Right.Visibility = Visibility.Visible;
                this.lblName.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the elements' layout space, so the control's
                // size does not jump between one item and several.
                this.Btn_Left.Visibility = Visibility.Hidden;
                this.Btn_Right.Visibility = Visibility.Hidden;
                this.lblName.Visibility = Visibility.Hidden;
            }
        }

        private void Prev_Click(object sender, RoutedEventArgs e)
        {
            if (this.HasItems)
            {
                int idx = this._curIdx - 1;
                // Stepping stops at the ends: at index 0 a previous click does nothing, and at the
                // last index a next click does nothing.
                if (idx >= 0)
                {
                    this._curIdx = idx;
                    this.Update();
                }
            }
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            if (this.HasItems)
            {
                int idx = this._curIdx + 1;
                if (idx < this.ItemsSource.Count)
                {
                    this._curIdx = idx;
                    this.Update();
                }
            }
        }

        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The event is null when nothing has subscribed, so the check avoids a
            // NullReferenceException.
            if (this.FaceMouseDoubleClick != null)
                this.FaceMouseDoubleClick(this, e);
        }
        #endregion
    }
}
