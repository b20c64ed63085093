/*
 * Finds a running process whose name matches GlobalVariables.MainObj.SdExeName, then either sends
 * it a string through SendMessageClass or kills and restarts it. SendMessageToExe looks up the
 * target window handle again on every call before sending. StartStopExe is static and does not use
 * that handle.
 */
using System;
using System.Diagnostics;
using calnoTo.Class;
using calnoTo.Utility;

namespace calnoTo.Logic
{
    public class IPC
    {
        /// <summary>
        /// Windows message id for WM_COPYDATA, the message that passes a data block to another
        /// window.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// This field is cleared before each lookup, so it is nonzero only while a matching process
        /// with a main window is running.
        /// </summary>
        private IntPtr destMainHandle;

        public bool SendMessageToExe(string strData)
        {
            // Looking up the handle first means a target that exited or restarted since the last
            // call is found again or skipped.
            InitializeApplication();

            if (destMainHandle != IntPtr.Zero)
            {
                SendMessageData(strData);
                // true only means a window handle was found and the send call was made; the send's
                // own outcome is not checked.
                return true;
            }
            return false;
        }

        private void InitializeApplication()
        {
            destMainHandle = IntPtr.Zero;
            string exeName = GlobalVariables.MainObj.SdExeName;
            // Process.GetProcessesByName expects a name without extension. Replace removes every
            // lowercase '.exe', so 'Dock.exe' becomes 'Dock', while 'Dock.EXE' is left whole.
            // SdExeName must not be null, since Replace runs before the empty check.
            exeName = exeName.Replace(".exe", string.Empty);

            if (!string.IsNullOrEmpty(exeName))
            {
                Process[] AppRunning = Process.GetProcessesByName(exeName);
                if (AppRunning != null && AppRunning.Length > 0)
                {
                    // With several matches, only the first is used. Its MainWindowHandle is zero
                    // when it has no main window, which makes SendMessageToExe return false.
                    Process appProcess = AppRunning[0];
                    destMainHandle = appProcess.MainWindowHandle;
                }
                else
                {
                    // Second attempt with '.exe' appended to the stripped name, e.g. searching for
                    // 'Dock.exe'.
                    string exeProcessName = exeName + ".exe";
                    Process[] AppProcessRunning = Process.GetProcessesByName(exeProcessName);
                    if (AppProcessRunning != null && AppProcessRunning.Length > 0)
                    {
                        Process appProcess = AppProcessRunning[0];
                        destMainHandle = appProcess.MainWindowHandle;
                    }
                }
            }
        }

        private void SendMessageData(string strData)
        {
            // The current process's own main window is passed as the sender handle.
            SendMessageClass.SendMessageWithData(destMainHandle, strData, Process.GetCurrentProcess().MainWindowHandle);
        }

        public static void StartStopExe()
        {
            string exeName = GlobalVariables.MainObj.SdExeName;
            exeName = exeName.Replace(".exe", string.Empty);

            if (!string.IsNullOrEmpty(exeName))
            {
                // Set only when a matching process was found and killed. With none running,
                // nothing is started.
                bool statusVar = false;
                Process[] AppRunning = Process.GetProcessesByName(exeName);
                if (AppRunning != null && AppRunning.Length > 0)
                {
                    Process appProcess;
                    appProcess = AppRunning[0];
                    appProcess.Kill();
                    statusVar = true;
                }

                if (statusVar)
                {
                    // The executable to start comes from this program's module folder, not from
                    // the killed process's location: 'Dock' gives the module path followed by
                    // 'Dock.exe'.
                    string rawActPath = string.Format("{0}{1}{2}", Utility.Utility.GetModulePath(),
                        exeName, ".exe");
                    LogManager.WriteToFile(rawActPath, LOG_TYPE.LOG_TYPE_INFO);

                    Process myActProcess = new Process();
                    myActProcess.StartInfo.FileName = rawActPath;
                    myActProcess.Start();
                    LogManager.WriteToFile("Process start", LOG_TYPE.LOG_TYPE_INFO);
                }
            }
        }
    }
}
