/*
 * Detects a second running copy of the program through a named system mutex and reports it: a
 * dialog and a log entry if the other copy runs in another session, otherwise a log entry and
 * bringing that copy's window to the front. IsAlreadyRunning keeps the mutex in a static field so
 * the name stays taken while this process lives, and Close releases that handle at shutdown.
 */
using System;
using System.Diagnostics;
using PAShell.CommonWindow;
using System.Runtime.InteropServices;
using System.Threading;


namespace PAShell
{
    class OneInstanceApp
    {
        /// <summary>
        /// The Global prefix puts the mutex in the machine-wide namespace, so copies started in
        /// different logon sessions share it.
        /// </summary>
        private const string MutexName = "Global\\DCD31BB5-1BB0-485D-AB4E-6886E931C333";
        static Mutex mutex;
        static EventLog eventLog;

        [DllImport("user32")]
        private static extern int SetForegroundWindow(IntPtr handle);
        public static bool IsAlreadyRunning()
        {
            bool exceptionOccurred = false;
            bool createOK = false;
            
            try
            {
                // createOK is true only when this call created the mutex; a later copy gets false
                // here because the name is already taken.
                mutex = new Mutex(/*initiallyOwned:*/ true,
                                    MutexName, out createOK);
                if (createOK == true)
                {
                    // Ownership is given back at once, but the handle stays open in the static
                    // field, which is what keeps the name taken.
                    mutex.ReleaseMutex();
                }

            }
            catch (UnauthorizedAccessException)
            {
                // Opening a mutex created under another account's security can throw here; that
                // case is treated as another copy running.
                exceptionOccurred = true;
            }


            exceptionOccurred = exceptionOccurred || !createOK;


            if (exceptionOccurred)
            {
                ShowMessage();
            }
            return exceptionOccurred;
        }


        private static void WriteLog(string message)
        {
            try
            {
                // The event log is created on first use only, and the empty catch swallows any
                // failure, so logging problems never reach the caller.
                if (eventLog == null)
                {
                    eventLog = new EventLog();
                    eventLog.Source = App.StrDict["strLogSourceName"];
                }
                eventLog.WriteEntry(message, EventLogEntryType.Warning);
            }
            catch
            {
            }
        }

        public static void Close()
        {
            if (mutex != null)
            {
                mutex.Close();
            }
        }

        private static void ShowMessage()
        {
            Process currentProcess = Process.GetCurrentProcess(); 
            Process[] allProcesses = Process.GetProcessesByName(currentProcess.ProcessName);

            // With fewer than two processes of this name, no other copy is found, so nothing is
            // shown or logged.
            if (allProcesses.Length < 2)
            {
                return;
            }

            string strAlreadyRunBy = App.StrDict["strAlreadyRunByUser"];
            string strProgramIsRunning = App.StrDict["strProgramIsRunning"];

            foreach (Process tempProcess in allProcesses)
            {
                if (tempProcess.Id != currentProcess.Id)
                {
                    // Only the first other copy found is checked. If it is in a different session,
                    // the user gets the dialog; if it is in the same session, its main window is
                    // brought forward.
                    if (currentProcess.SessionId != tempProcess.SessionId)
                    {
                        StyleMessageBox.Show(strAlreadyRunBy);
                        WriteLog(strAlreadyRunBy);
                        return ;
                    }

                    WriteLog(strProgramIsRunning);

                    SetForegroundWindow(tempProcess.MainWindowHandle);
                    break;
                }
            }
        }



    }
}
