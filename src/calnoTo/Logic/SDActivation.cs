using System;
using System.Diagnostics;
using System.Reflection;
using calnoTo.Utility;

namespace calnoTo.Logic
{
    /// <summary>
    /// Reaches the activation library (SDActivation.dll in the preferences program's folder) through
    /// its activation object. Each call returns the object's answer; a throw is logged and gives
    /// false.
    /// </summary>
    public class SDActivation
    {
        /// <summary>
        /// Full name of the activation object's class in the activation library.
        /// </summary>
        private const string ACTIVATION_CLASS = "SDActivationLibrary.Activation";

        /// <summary>
        /// The activation object, set by the callers from GetSDActivationReference.
        /// </summary>
        public static dynamic SDActivate;

        /// <summary>
        /// Loads the activation library and creates its activation object; null when the library
        /// is missing or cannot be loaded.
        /// </summary>
        public static dynamic GetSDActivationReference()
        {
            try
            {
                string szDllPath = Utility.Utility.GetActivationDllPath();
                if (String.IsNullOrEmpty(szDllPath))
                {
                    LogManager.WriteToFile("Activation library not found", LOG_TYPE.LOG_TYPE_ERROR);
                    return null;
                }
                Assembly activationAssembly = Assembly.LoadFrom(szDllPath);
                return Activator.CreateInstance(activationAssembly.GetType(ACTIVATION_CLASS, true));
            }
            catch (Exception ex)
            {
                LogException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        public static bool GetActivationInfo(dynamic sdActivate, string accessCode, ref string resultXML, ref string errorMessage)
        {
            try
            {
                return sdActivate.GetActivationInfo(accessCode, ref resultXML, ref errorMessage);
            }
            catch (Exception ex)
            {
                LogException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }

        public static bool FetchUserSubscriptionsDetails(dynamic sdActivate, string userName, string hashedPassword, ref string resultXML, ref string errorMessage)
        {
            try
            {
                return sdActivate.FetchUserSubscriptionsDetails(userName, hashedPassword, ref resultXML, ref errorMessage);
            }
            catch (Exception ex)
            {
                LogException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }

        public static bool StartActivation(dynamic sdActivate, string accessCode, ref string errorMessage)
        {
            try
            {
                return sdActivate.StartActivation(accessCode, ref errorMessage);
            }
            catch (Exception ex)
            {
                LogException(ex, MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }

        private static void LogException(Exception ex, string szMethodName)
        {
            StackFrame sFrame = new StackFrame(2, true);
            string szClassName = "SDActivation";
            int iErrorLine = sFrame.GetFileLineNumber();
            string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
            LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
        }
    }
}
