/*
 * Runs the preferences application as a single instance and opens its window on the page named on
 * the command line. The constructor loads the settings file and creates a named mutex from those
 * settings. OnStartup tries to take that mutex without waiting. If it gets the mutex, it checks
 * the arguments, calls SetResourceAndStyles and only then builds the Preferences window. If it
 * does not, it brings forward the window of a running process with the configured exe name and
 * shuts down. SetResourceAndStyles relies on GetLanguage, which reads the registry and also sets
 * langType as a side effect.
 */
namespace dranoDex
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.Win32;
    using calnoTo.Utility;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        #region Member Variables

        /// <summary>
        /// This variable is used to check if the application is already running or not.
        /// </summary>
        private static System.Threading.Mutex singleInstanceMutex;

        /// <summary>
        /// Set focuse to toolbar if already running.
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Window control for Preferences
        /// </summary>
        private static Preferences.Windows.Preferences mainWindow = null;

        #endregion Member Variables

        /// <summary>
        /// Holds the style path most recently built by SetResourceAndStyles, so after a call it
        /// points at the file that was tried, whether or not it existed.
        /// </summary>
        private string filePath = string.Empty;

        /// <summary>
        /// Written by GetLanguage and read straight after by SetResourceAndStyles to choose a style
        /// file. It stays empty if the registry key is missing or reading fails, which sends
        /// SetResourceAndStyles to its English branch.
        /// </summary>
        private string langType = string.Empty;        
    
        #region Constructor

        /// <summary>
        /// Constructor initialized to set global variables default
        /// </summary>
        public App()
        {
            // Failures here are only logged. If the mutex was not created, the later WaitOne in
            // OnStartup throws, and its catch shuts the application down.
            try
            {                
                GlobalVariables.MainObj.ReadIniFile();
                // The mutex name comes from the settings, so ReadIniFile has to run first. Asking
                // for initial ownership gives this thread the mutex only when this process is the
                // one that creates it.
                singleInstanceMutex = new System.Threading.Mutex(true, GlobalVariables.MainObj.ModernUiMutex);
            }
            catch (Exception ex)
            {
                // The logged line number is taken from frame 1, the caller of this method, and the
                // class label is the fixed text "Utility"; the same pattern repeats in every catch
                // block of this class.
                StackFrame stackFram = new StackFrame(1, true);
                string strErrorText;
                const string strClasssName = "Utility";
                int iLine = stackFram.GetFileLineNumber();
                string strFunctionName = MethodBase.GetCurrentMethod().Name;
                strErrorText = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iLine, strFunctionName, strClasssName, ex.Source);
                LogManager.WriteToFile(strErrorText, LOG_TYPE.ERROR);
            }
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Override function to execute commands on start up of the application
        /// </summary>
        /// <param name="e">Startup event argument</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                base.OnStartup(e);
                bool isWindowShown = false;
                object startupLock = new object();
                lock (startupLock)
                {
                    // A zero timeout makes this a non-blocking test. If this process created the
                    // mutex it already owns it and the wait succeeds at once, adding a second
                    // ownership count. If another process holds it, the wait returns false
                    // immediately.
                    if (singleInstanceMutex.WaitOne(TimeSpan.Zero, true))
                    {
                        // Routing: with no arguments the General page opens. Otherwise the first
                        // argument must equal PREFERENCES exactly. A second argument is compared
                        // after all '-' characters are stripped, so "--name" and "name" match
                        // alike, but the comparison is case-sensitive.
                        if (e.Args.Length >= 1)
                        {
                            if (e.Args[0].Equals(GlobalConstants.PREFERENCES))
                            {
                                if (e.Args.Length == 1)
                                {
                                    SetResourceAndStyles();
                                    isWindowShown = true;
                                    // The window receives the page name in upper case, so every
                                    // branch passes the same uppercased form of a page constant.
                                    mainWindow = new Preferences.Windows.Preferences(GlobalConstants.PREFERENCES_GENERAL.ToUpper());
                                    mainWindow.Show();
                                }
                                else if ((e.Args[1].Replace("-","").Equals(GlobalConstants.PREFERENCES_GENERAL)) || (e.Args[1].Replace("-","").Equals(GlobalConstants.PREFERENCES_APPEARANCE) || e.Args[1].Replace("-","").Equals(GlobalConstants.PREFERENCES_COMPONENTS) ||
                                    e.Args[1].Replace("-","").Equals(GlobalConstants.PREFERENCES_SKINCHOOSER) || e.Args[1].Replace("-","").Equals(GlobalConstants.PREFERENCES_ACTIVATE) || e.Args[1].Replace("-","").Equals(GlobalConstants.PREFERENCES_ACTIVATION)))
                                {
                                    SetResourceAndStyles();
                                    isWindowShown = true;
                                    // Only the six listed page constants get here, so the window
                                    // is never handed an unknown page name.
                                    mainWindow = new Preferences.Windows.Preferences(e.Args[1].ToUpper().Replace("-",""));
                                    mainWindow.Show();  
                                }
                                else
                                {
                                    Current.Shutdown();
                                }
                            }
                            else
                            {
                                Current.Shutdown();
                            }
                        }
                        else
                        {
                            SetResourceAndStyles();
                            isWindowShown = true;
                            mainWindow = new Preferences.Windows.Preferences(GlobalConstants.PREFERENCES_GENERAL.ToUpper());
                            mainWindow.Show();
                        }
                        // Undoes only the count taken by WaitOne. When the constructor also took
                        // ownership, one count is still held, so later instances keep failing
                        // their wait while this process runs.
                        singleInstanceMutex.ReleaseMutex();
                    }
                    else
                    {
                        // Only processes with a nonzero main window handle are considered. The
                        // first one is brought to the foreground, this instance shuts down, and
                        // the loop ends after one pass. If none has a window, the loop body never
                        // runs and the isWindowShown check below ends this instance.
                        Process[] processes = Process.GetProcessesByName(GlobalVariables.MainObj.MetroExeName);
                        foreach (Process current in processes.Where(p => p.MainWindowHandle != IntPtr.Zero))
                        {
                            SetForegroundWindow(current.MainWindowHandle);
                            Current.Shutdown();
                            return;
                        }
                    }
                    // Catches every path that opened no window: rejected arguments and a second
                    // instance that found no window to focus.
                    if (!isWindowShown)
                    {
                        Current.Shutdown();
                    }
                }
                LogManager.WriteToFile("Out OnStartup", LOG_TYPE.DEBUGLOG);
            }
            catch (Exception ex)
            {
                // Shutdown is requested before logging, so any failure during startup ends the
                // application rather than leaving it running with no window.
                Current.Shutdown();
                StackFrame stackFram = new StackFrame(1, true);
                string strErrorText;
                const string strClasssName = "Utility";
                int iLine = stackFram.GetFileLineNumber();
                string strFunctionName = MethodBase.GetCurrentMethod().Name;
                strErrorText = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iLine, strFunctionName, strClasssName, ex.Source);
                LogManager.WriteToFile(strErrorText, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// To set user language, default country properties and resource dictionaries for
        /// cultures other than English.
        /// </summary>
        private void SetResourceAndStyles()
        {
            try
            {
                // GetLanguage runs here, before langType is tested below, because it is what sets
                // langType. If it returns string.Empty, CultureInfo("") yields the invariant
                // culture.
                dranoDex.CultureResources.Resources.Culture = new System.Globalization.CultureInfo(GetLanguage());
                if (langType.Equals("es"))
                {
                    filePath = Utility.GetModulePath() + GlobalVariables.MainObj.MetroExeName + "\\Styles\\SpanToggleButton.xaml";
                    if (File.Exists(filePath))
                    {
                        using (FileStream fsContent = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            ResourceDictionary Dic = (ResourceDictionary)System.Windows.Markup.XamlReader.Load(fsContent);
                            // Clearing first drops every dictionary merged so far, including any
                            // declared in App.xaml. Afterwards only the loaded language file
                            // remains.
                            this.Resources.MergedDictionaries.Clear();
                            this.Resources.MergedDictionaries.Add(Dic);
                        }
                    }
                }
                else if(langType.Equals("fr"))
                {
                    filePath = Utility.GetModulePath() + GlobalVariables.MainObj.MetroExeName + "\\Styles\\FrenchToggleButton.xaml";
                    if (File.Exists(filePath))
                    {
                        using (FileStream fsContent = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            ResourceDictionary Dic = (ResourceDictionary)System.Windows.Markup.XamlReader.Load(fsContent);
                            this.Resources.MergedDictionaries.Clear();
                            this.Resources.MergedDictionaries.Add(Dic);
                        }
                    }
                }
                else if (langType.Equals("de"))
                {
                    filePath = Utility.GetModulePath() + GlobalVariables.MainObj.MetroExeName + "\\Styles\\GermanToggleButton.xaml";                    
                    if (File.Exists(filePath))
                    {
                        using (FileStream fsContent = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            ResourceDictionary Dic = (ResourceDictionary)System.Windows.Markup.XamlReader.Load(fsContent);
                            this.Resources.MergedDictionaries.Clear();
                            this.Resources.MergedDictionaries.Add(Dic);
                        }
                    }
                }
                else if (langType.Equals("pt"))
                {
                    filePath = Utility.GetModulePath() + GlobalVariables.MainObj.MetroExeName + "\\Styles\\PortugueseToggleButton.xaml";
                    if (File.Exists(filePath))
                    {
                        using (FileStream fsContent = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            ResourceDictionary Dic = (ResourceDictionary)System.Windows.Markup.XamlReader.Load(fsContent);
                            this.Resources.MergedDictionaries.Clear();
                            this.Resources.MergedDictionaries.Add(Dic);
                        }
                    }
                }
                else
                {
                     // Reached for "en-US", for an empty langType, and for any value not matched
                     // above. This is the only branch that logs the path it tries.
                     filePath = Utility.GetModulePath() + GlobalVariables.MainObj.MetroExeName + "\\Styles\\EnglishToggleButton.xaml";
                     LogManager.WriteToFile("Resource File Path: " + filePath, LOG_TYPE.DEBUGLOG);
                    if (File.Exists(filePath))
                    {
                        using (FileStream fsContent = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            ResourceDictionary Dic = (ResourceDictionary)System.Windows.Markup.XamlReader.Load(fsContent);
                            this.Resources.MergedDictionaries.Clear();
                            this.Resources.MergedDictionaries.Add(Dic);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame stackFram = new StackFrame(1, true);
                string strErrorText;
                const string strClasssName = "Utility";
                int iLine = stackFram.GetFileLineNumber();
                string strFunctionName = MethodBase.GetCurrentMethod().Name;
                strErrorText = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iLine, strFunctionName, strClasssName, ex.Source);
                LogManager.WriteToFile(strErrorText, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Maps the registry Language value to a culture name. Each language accepts either a
        /// GlobalConstants value or a three-letter code; Portuguese instead uses a numeric string
        /// literal or "POR". Example: "GER" gives "de", and an unrecognised value such as "XYZ"
        /// falls through to the default "en-US".
        /// </summary>
        private string GetCultureInfo(string langDec)
        {
            string CultureInfo = "en-US";
            if (langDec == GlobalConstants.PREFERENCES_LANGUAGE_ENGLISH || langDec == "ENG")
            {
                CultureInfo = "en-US";
            }
            else if (langDec == GlobalConstants.PREFERENCES_LANGUAGE_GERMAN || langDec == "GER")
            {
                CultureInfo = "de";
            }
            else if (langDec == GlobalConstants.PREFERENCES_LANGUAGE_SPAIN || langDec == "ESN")
            {
                CultureInfo = "es";
            }
            else if (langDec == GlobalConstants.PREFERENCES_LANGUAGE_FRENCH || langDec == "FRA")
            {
                CultureInfo = "fr";
            }
            else if (langDec == "2070" || langDec == "POR")
            {
                CultureInfo = "pt";
            }
            return CultureInfo;
        }

        /// <summary>
        /// To set user language
        /// </summary>
        /// <returns>language</returns>
        private string GetLanguage()
        {
            // Reads the Language value under ProductRegKey in HKEY_LOCAL_MACHINE. It returns the
            // mapped culture when the value is non-empty and "en-US" when it is missing or empty.
            // It returns string.Empty when the key cannot be opened or reading throws, and in that
            // case langType keeps its previous value.
            try
            {
                RegistryKey rk = Registry.LocalMachine;
                using RegistryKey rk1 = rk.OpenSubKey(GlobalVariables.MainObj.ProductRegKey);
                if (rk1 != null)
                {
                    // The cast throws InvalidCastException if the value is stored as a non-string
                    // type such as a DWORD. That exception lands in the catch, so the result is
                    // string.Empty.
                    string lang = (string)rk1.GetValue("Language");
                    string CultureInfo = GlobalConstants.PREFERENCES_LANGUAGE_ENGLISH;
                    // langType is reset to "en-US" before the value is checked, so a present key
                    // with an empty value still selects the English style file.
                    langType = "en-US";
                    if (lang != null && lang.Length > 0)
                    {
                        CultureInfo = GetCultureInfo(lang);
                        langType = CultureInfo;
                        return CultureInfo;
                    }
                    else
                        return "en-US";
                }
            }
            catch (Exception ex)
            {
                StackFrame stackFram = new StackFrame(1, true);
                string strErrorText;
                const string strClasssName = "Utility";
                int iLine = stackFram.GetFileLineNumber();
                string strFunctionName = MethodBase.GetCurrentMethod().Name;
                strErrorText = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iLine, strFunctionName, strClasssName, ex.Source);
                LogManager.WriteToFile(strErrorText, LOG_TYPE.ERROR);
            }

            // Reached only when the key was missing or an exception was logged. Callers receive an
            // empty culture name here, not "en-US".
            return string.Empty;
        }

        #endregion Methods
    }
}
