// Stand-in for the FileDialogExtenders library (a small working replacement, written from its callers): a WinForms
// UserControl that sits in the standard open or save dialog and raises the dialog's file, folder and filter changes.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Win32Types;

namespace FileDialogExtenders
{
    public enum AddonWindowLocation { Default, CenterParent }

    public class FileDialogControlBase : UserControl
    {
        public delegate void PathChangedEventHandler(IWin32Window sender, string filePath);
        public delegate void FilterChangedEventHandler(IWin32Window sender, int index);

        public class WindowWrapper : IWin32Window
        {
            public WindowWrapper(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; }
        }

        public event PathChangedEventHandler EventFileNameChanged;
        public event PathChangedEventHandler EventFolderNameChanged;
        public event FilterChangedEventHandler EventFilterChanged;

        public string FileDlgFilter { get; set; }
        public string FileDlgCaption { get; set; }
        public string FileDlgOkCaption { get; set; }
        public string FileDlgInitialDirectory { get; set; }
        public bool FileDlgCheckFileExists { get; set; }
        public bool FileDlgShowHelp { get; set; }
        public FolderViewMode FileDlgDefaultViewMode { get; set; }
        public AddonWindowLocation FileDlgStartLocation { get; set; }
        // The dialog of this control's type: an open dialog when the file must exist, else a save dialog.
        public FileDialog MSDialog { get; private set; }
        public string FileDlgFileName { get { return MSDialog?.FileName; } }

        IntPtr _owner;
        bool _viewSet;

        protected virtual void OnPrepareMSDialog()
        {
            MSDialog.Filter = FileDlgFilter;
            MSDialog.Title = FileDlgCaption;
            MSDialog.InitialDirectory = FileDlgInitialDirectory;
            MSDialog.CheckFileExists = FileDlgCheckFileExists;
            MSDialog.ShowHelp = FileDlgShowHelp;
        }

        public DialogResult ShowDialog() { return ShowDialog(null); }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            MSDialog = FileDlgCheckFileExists ? (FileDialog)new OpenFileDialog() : new SaveFileDialog();
            OnPrepareMSDialog();
            _owner = owner != null ? owner.Handle : GetActiveWindow();
            _viewSet = false;
            bool open = MSDialog is OpenFileDialog;
            OpenFileName ofn = new OpenFileName
            {
                hwndOwner = _owner,
                lpstrFilter = string.IsNullOrEmpty(MSDialog.Filter) ? null : MSDialog.Filter.Replace('|', '\0') + "\0\0",
                nFilterIndex = MSDialog.FilterIndex,
                lpstrFile = MSDialog.FileName.PadRight(1024, '\0'),
                nMaxFile = 1024,
                lpstrInitialDir = MSDialog.InitialDirectory,
                lpstrTitle = MSDialog.Title,
                Flags = 0x80000 | 0x20 | 0x800 | 0x4 | 0x8 | (open ? 0x1000 : 0x2) | (MSDialog.ShowHelp ? 0x10 : 0),
                lpfnHook = Hook
            };
            if (!(open ? GetOpenFileName(ofn) : GetSaveFileName(ofn)))
                return DialogResult.Cancel;
            string file = ofn.lpstrFile;
            string[] filter = (MSDialog.Filter ?? "").Split('|');
            if (!open && Path.GetExtension(file).Length == 0 && 2 * ofn.nFilterIndex <= filter.Length)
            {
                string ext = Path.GetExtension(filter[2 * ofn.nFilterIndex - 1].Split(';')[0]);
                if (ext.IndexOfAny(new[] { '*', '?' }) < 0)
                    file += ext;
            }
            MSDialog.FilterIndex = ofn.nFilterIndex;
            MSDialog.FileName = file;
            return DialogResult.OK;
        }

        IntPtr Hook(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg != 0x4E)    // WM_NOTIFY
                return IntPtr.Zero;
            IntPtr dlg = GetParent(hWnd);
            switch (Marshal.ReadInt32(lParam, 2 * IntPtr.Size))
            {
                case -601:    // CDN_INITDONE
                    Attach(dlg);
                    break;
                case -602:    // CDN_SELCHANGE
                    EventFileNameChanged?.Invoke(this, Query(dlg, 0x465));
                    break;
                case -603:    // CDN_FOLDERCHANGE
                    if (!_viewSet && FileDlgDefaultViewMode != FolderViewMode.Default)
                        SendMessage(FindWindowEx(dlg, IntPtr.Zero, "SHELLDLL_DefView", null), 0x111, (IntPtr)(int)FileDlgDefaultViewMode, IntPtr.Zero);
                    _viewSet = true;
                    EventFolderNameChanged?.Invoke(this, Query(dlg, 0x466));
                    break;
                case -605:    // CDN_HELP
                    OnHelpRequested(new HelpEventArgs(Cursor.Position));
                    break;
                case -607:    // CDN_TYPECHANGE
                    IntPtr ofn = Marshal.ReadIntPtr(lParam, 3 * IntPtr.Size);
                    EventFilterChanged?.Invoke(this, Marshal.ReadInt32(ofn, (int)Marshal.OffsetOf(typeof(OpenFileName), "nFilterIndex")));
                    break;
            }
            return IntPtr.Zero;
        }

        // Puts this control beside the dialog's own controls: to the right when it is taller than wide, else below.
        void Attach(IntPtr dlg)
        {
            CreateControl();
            GetWindowRect(dlg, out RECT r);
            GetClientRect(dlg, out RECT c);
            bool right = Height > Width;
            SetParent(Handle, dlg);
            Location = right ? new Point(c.Right, 0) : new Point(0, c.Bottom);
            int w = r.Right - r.Left + (right ? Width : Math.Max(0, Width - c.Right));
            int h = r.Bottom - r.Top + (right ? Math.Max(0, Height - c.Bottom) : Height);
            int x = r.Left, y = r.Top;
            if (FileDlgStartLocation == AddonWindowLocation.CenterParent && _owner != IntPtr.Zero && GetWindowRect(_owner, out RECT o))
            {
                x = (o.Left + o.Right - w) / 2;
                y = (o.Top + o.Bottom - h) / 2;
            }
            SetWindowPos(dlg, IntPtr.Zero, x, y, w, h, 0x4);
            if (!string.IsNullOrEmpty(FileDlgOkCaption))
                SetDlgItemText(dlg, 1, FileDlgOkCaption);
        }

        static string Query(IntPtr dlg, int msg)
        {
            StringBuilder text = new StringBuilder(1024);
            return (long)SendMessage(dlg, msg, (IntPtr)text.Capacity, text) > 0 ? text.ToString() : "";
        }

        delegate IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        class OpenFileName
        {
            public int lStructSize = Marshal.SizeOf(typeof(OpenFileName));
            public IntPtr hwndOwner, hInstance;
            public string lpstrFilter;
            public IntPtr lpstrCustomFilter;
            public int nMaxCustFilter, nFilterIndex;
            public string lpstrFile;
            public int nMaxFile;
            public IntPtr lpstrFileTitle;
            public int nMaxFileTitle;
            public string lpstrInitialDir, lpstrTitle;
            public int Flags;
            public short nFileOffset, nFileExtension;
            public string lpstrDefExt;
            public IntPtr lCustData;
            public HookProc lpfnHook;
            public string lpTemplateName;
            public IntPtr pvReserved;
            public int dwReserved, FlagsEx;
        }

        struct RECT { public int Left, Top, Right, Bottom; }

        [DllImport("comdlg32.dll", CharSet = CharSet.Unicode)] static extern bool GetOpenFileName([In, Out] OpenFileName ofn);
        [DllImport("comdlg32.dll", CharSet = CharSet.Unicode)] static extern bool GetSaveFileName([In, Out] OpenFileName ofn);
        [DllImport("user32.dll")] static extern IntPtr GetActiveWindow();
        [DllImport("user32.dll")] static extern IntPtr GetParent(IntPtr hWnd);
        [DllImport("user32.dll")] static extern IntPtr SetParent(IntPtr hWnd, IntPtr parent);
        [DllImport("user32.dll")] static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);
        [DllImport("user32.dll")] static extern bool GetClientRect(IntPtr hWnd, out RECT rect);
        [DllImport("user32.dll")] static extern bool SetWindowPos(IntPtr hWnd, IntPtr after, int x, int y, int cx, int cy, int flags);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern bool SetDlgItemText(IntPtr hDlg, int id, string text);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern IntPtr FindWindowEx(IntPtr parent, IntPtr after, string cls, string title);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, StringBuilder lParam);
    }
}

namespace Win32Types
{
    // Values are the shell folder view's commands for each view.
    public enum FolderViewMode { Default, Title = 0x702E }
}
