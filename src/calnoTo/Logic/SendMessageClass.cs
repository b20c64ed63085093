using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using calnoTo.Utility;

namespace calnoTo.Logic
{
    /// <summary>
    /// Sends a string to another program's window as a WM_COPYDATA message.
    /// </summary>
    public class SendMessageClass
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Copies the string, with its terminating zero, into unmanaged memory, sends it to the
        /// target window and frees the copy once SendMessage has returned.
        /// </summary>
        public static void SendMessageWithData(IntPtr target, string data, IntPtr sender)
        {
            COPYDATASTRUCT copyData = new COPYDATASTRUCT();
            try
            {
                copyData.dwData = 0;
                copyData.cbData = Encoding.Default.GetByteCount(data) + 1;
                copyData.lpData = Marshal.StringToHGlobalAnsi(data);
                SendMessage(target, IPC.WM_COPYDATA, sender, ref copyData);
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "SendMessageClass";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            finally
            {
                if (copyData.lpData != 0)
                {
                    Marshal.FreeHGlobal(copyData.lpData);
                }
            }
        }
    }
}
