/*
 * Starts a copy drag of gallery images out of a list box, given the current mouse position. It
 * first decides which items are dragged: the whole selection when the pointer is over a selected
 * item, otherwise just the item under the pointer. Each item's path, index and name are packed
 * into a file-drop string list. The drag starts only when the position differs from the one
 * recorded at the last hit.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Specialized;
using System.Windows.Documents;
using Telranix.ContentBrowser.Extension.LibraryItems;
using Telranix.ContentBrowser.Extension;


/// <summary>
/// Drag and drop support for list boxes holding library images
/// </summary>
public class ListBoxDragDropHelper
{
    /// <summary>
    /// Mouse position recorded at the last hit; a call with the same position starts no new drag.
    /// </summary>
    Point _lastLButtonPosition;
    ListBox _list;

    public ListBoxDragDropHelper(ListBox list)
    {
        _list = list;
    }

    //prepare data for drag
    public void DoDragDrop(Point mousePos)
    {
        //check drag item first
        bool hitTest = false;
        List<LibraryImageItem> libImageItemList = new List<LibraryImageItem>();

        //check whether selected item was drag
        ItemContainerGenerator generator = _list.ItemContainerGenerator;
        // Selected items without a generated container, such as ones scrolled out of view under
        // virtualization, are skipped, so they never join the drag.
        foreach (LibraryImageItem item in _list.SelectedItems)
        {
            ListBoxItem lbi = generator.ContainerFromItem(item) as ListBoxItem;
            if (lbi != null)
            {
                libImageItemList.Add(item);
                if (lbi.IsMouseOver)
                {
                    hitTest = true;
                }
            }
        }

        //check whether other item was drag
        if (!hitTest)
        {
            // The pointer is not over a selected item, so the selection is dropped and the single
            // item under the pointer is looked for instead.
            libImageItemList.Clear();
            foreach (LibraryImageItem item in _list.Items)
            {

                ListBoxItem lbi = generator.ContainerFromItem(item) as ListBoxItem;
                if (lbi != null)
                {
                    if (lbi.IsMouseOver)
                    {
                        libImageItemList.Add(item);
                        hitTest = true;
                        break;
                    }
                }
            }
        }

        //start drag and drop operation
        {
            if (hitTest)
            {
                DataObject dragData = new DataObject();
                StringCollection data = new StringCollection();
                // Leading marker entry, followed by three entries per item: two items give seven
                // entries.
                data.Add("@@AEXLAXLocation");
                
                foreach (LibraryImageItem imgItem in libImageItemList)
                {
                    data.Add(imgItem.ContentPath);
                    data.Add(imgItem.ContentIndex.ToString());
                    data.Add(imgItem.Name);   
                }

                dragData.SetFileDropList(data);
                if (_lastLButtonPosition != mousePos)
                {
                    // DragDrop.DoDragDrop blocks until the drop completes or is cancelled, so the
                    // position below is recorded afterwards.
                    DragDrop.DoDragDrop(_list, dragData, DragDropEffects.Copy);
                }
                
                //reset start position          
                _lastLButtonPosition = mousePos;
            }
        }
    }
}
