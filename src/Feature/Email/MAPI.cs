/*
 * Sends mail through Simple MAPI by P/Invoke, with strings marshalled as ANSI. A caller may check
 * IsAvailable, may call LogOn to store a session handle in _session, then calls Send, and ends
 * with LogOff or Dispose. Send also works without LogOn: with no session it passes MAPI_LOGON_UI
 * so that the mail program logs on for that one message. Send builds the recipient and file
 * descriptors in unmanaged memory and frees them again before it returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace PAShell.Feature.Email
{
    /// <summary>
    /// Sends mail through the system's Simple MAPI (mapi32.dll), in the mail program's own
    /// compose window.
    /// </summary>
    public class MAPI : IDisposable
    {
        private const int SUCCESS_SUCCESS = 0;
        private const int MAPI_USER_ABORT = 1;
        private const int MAPI_LOGON_UI = 0x1;
        private const int MAPI_DIALOG = 0x8;
        private const int MAPI_TO = 1;

        /// <summary>
        /// A class, not a struct, so passing it by value to MAPISendMail marshals a pointer to it;
        /// the field order and sizes must match the native MapiMessage layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int ulReserved;
            public string lpszSubject;
            public string lpszNoteText;
            public string lpszMessageType;
            public string lpszDateReceived;
            public string lpszConversationID;
            public int flFlags;
            public IntPtr lpOriginator;
            public int nRecipCount;
            public IntPtr lpRecips;
            public int nFileCount;
            public IntPtr lpFiles;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int ulReserved;
            public int ulRecipClass;
            public string lpszName;
            public string lpszAddress;
            public int ulEIDSize;
            public IntPtr lpEntryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int ulReserved;
            public int flFlags;
            public int nPosition;
            public string lpszPathName;
            public string lpszFileName;
            public IntPtr lpFileType;
        }

        [DllImport("mapi32.dll", CharSet = CharSet.Ansi)]
        private static extern int MAPILogon(IntPtr ulUIParam, string lpszProfileName, string lpszPassword, int flFlags, int ulReserved, out IntPtr lplhSession);

        [DllImport("mapi32.dll")]
        private static extern int MAPILogoff(IntPtr lhSession, IntPtr ulUIParam, int flFlags, int ulReserved);

        [DllImport("mapi32.dll", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr lhSession, IntPtr ulUIParam, MapiMessage lpMessage, int flFlags, int ulReserved);

        private IntPtr _session = IntPtr.Zero;

        /// <summary>
        /// True when a Simple MAPI mail program is installed.
        /// </summary>
        public static bool IsAvailable()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows Messaging Subsystem"))
            {
                // The MAPI value must be the string "1"; a missing key, a missing value or a value
                // of another type gives false.
                return key != null && "1".Equals(key.GetValue("MAPI") as string);
            }
        }

        /// <summary>
        /// Opens a session: the mail program's shared one when it has one open (alreadyLogon is then
        /// true), else a new one, asking the user to log on when the mail program needs it.
        /// </summary>
        public bool LogOn(ref bool alreadyLogon)
        {
            alreadyLogon = Logon(0);
            // The shared session is tried first without any UI; only if that fails is the user
            // prompted through MAPI_LOGON_UI.
            return alreadyLogon || Logon(MAPI_LOGON_UI);
        }

        private bool Logon(int flags)
        {
            // On failure the handle is reset to zero, the value that LogOff and Send take to mean
            // no session.
            if (MAPILogon(IntPtr.Zero, null, null, flags, 0, out _session) == SUCCESS_SUCCESS) return true;
            _session = IntPtr.Zero;
            return false;
        }

        public void LogOff()
        {
            if (_session == IntPtr.Zero) return;
            MAPILogoff(_session, IntPtr.Zero, 0, 0);
            _session = IntPtr.Zero;
        }

        /// <summary>
        /// Opens a new mail to the given recipients with the file attached. True when it was sent
        /// or the user closed the compose window.
        /// </summary>
        public bool Send(string subject, List<string> names, List<string> emails, string attachment)
        {
            int recipSize = Marshal.SizeOf(typeof(MapiRecipDesc));
            MapiMessage message = new MapiMessage();
            message.lpszSubject = subject;
            message.nRecipCount = emails.Count;
            // At least one slot is allocated, so the pointer is valid even with no recipients,
            // when nRecipCount is 0. For 3 recipients the block is 3 * recipSize bytes, and
            // recipient i is written at offset i * recipSize.
            message.lpRecips = Marshal.AllocHGlobal(Math.Max(1, emails.Count) * recipSize);
            message.nFileCount = 1;
            message.lpFiles = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiFileDesc)));
            try
            {
                for (int i = 0; i < emails.Count; i++)
                {
                    MapiRecipDesc recip = new MapiRecipDesc();
                    recip.ulRecipClass = MAPI_TO;
                    // names must have at least as many entries as emails; an empty or null name
                    // falls back to the address.
                    recip.lpszName = string.IsNullOrEmpty(names[i]) ? emails[i] : names[i];
                    recip.lpszAddress = "SMTP:" + emails[i];
                    Marshal.StructureToPtr(recip, new IntPtr(message.lpRecips.ToInt64() + i * recipSize), false);
                }
                MapiFileDesc file = new MapiFileDesc();
                // A position of -1 tells Simple MAPI the attachment has no place in the body text.
                file.nPosition = -1;
                file.lpszPathName = attachment;
                file.lpszFileName = System.IO.Path.GetFileName(attachment);
                // StructureToPtr makes unmanaged copies of the strings; DestroyStructure in the
                // finally block frees them.
                Marshal.StructureToPtr(file, message.lpFiles, false);

                // MAPI_DIALOG opens the compose window, so the user sends or discards the message
                // there.
                int result = MAPISendMail(_session, IntPtr.Zero, message, MAPI_DIALOG | (_session == IntPtr.Zero ? MAPI_LOGON_UI : 0), 0);
                // A user abort counts as success, so closing the compose window is not reported as
                // an error.
                return result == SUCCESS_SUCCESS || result == MAPI_USER_ABORT;
            }
            finally
            {
                // The structures are destroyed before their blocks are freed, because destroying
                // them frees the string copies that the blocks point to.
                for (int i = 0; i < emails.Count; i++)
                    Marshal.DestroyStructure(new IntPtr(message.lpRecips.ToInt64() + i * recipSize), typeof(MapiRecipDesc));
                Marshal.DestroyStructure(message.lpFiles, typeof(MapiFileDesc));
                Marshal.FreeHGlobal(message.lpRecips);
                Marshal.FreeHGlobal(message.lpFiles);
            }
        }

        /// <summary>
        /// Dispose only ends the session; the descriptor memory is freed inside each Send call.
        /// </summary>
        public void Dispose()
        {
            LogOff();
        }
    }
}
