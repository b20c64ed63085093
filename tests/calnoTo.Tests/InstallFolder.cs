using System;
using System.IO;
using System.Xml;
using calnoTo.Class;
using calnoTo.Logic;
using calnoTo.Utility;
using Microsoft.Win32;

namespace calnoTo.Tests
{
    /// <summary>
    /// An install folder in a temp folder, laid out as the product lays it out: the shipped files
    /// (those the code decrypts encrypted), the toolbar config of data/, the user data file that
    /// names the user's data folder, and the registry value that points at the folder.
    /// </summary>
    internal sealed class InstallFolder : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "selriTec-" + Guid.NewGuid().ToString("N"));

        public InstallFolder()
        {
            NewMain();
            string output = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(Path.Combine(output, "install"), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(this.Root, file.Substring(Path.Combine(output, "install").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.Copy(Path.Combine(output, "data", GlobalConstants.XML_CONFIG_FILE), this.ToolbarConfigPath);
            EncryptionUtil.EncryptFile(this.ToolbarConfigPath);
            EncryptionUtil.EncryptFile(Path.Combine(this.Root, GlobalConstants.USER_SETTINGS_PATH));
            File.WriteAllText(Path.Combine(this.Root, GlobalConstants.APP_CONFIG_FILE),
                "<USERDATA><AppPath>" + Path.Combine(this.Root, "userdata") + "</AppPath></USERDATA>");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(GlobalVariables.MainObj.ProductRegKey))
            {
                key.SetValue("", this.Root);
                key.SetValue("InstallationDate", "2026-12-01");
            }
        }

        public string ToolbarConfigPath
        {
            get { return Path.Combine(this.Root, GlobalConstants.XML_CONFIG_FILE); }
        }

        public string UserSettingsPath
        {
            get { return Path.Combine(this.Root, "userdata") + GlobalConstants.USER_SETTINGS_FILE; }
        }

        /// <summary>
        /// A fresh Main with Config.ini read, as the program's App constructor leaves it.
        /// </summary>
        public static Main NewMain()
        {
            GlobalVariables.MainObj = new Main();
            GlobalVariables.MainObj.ReadIniFile();
            return GlobalVariables.MainObj;
        }

        /// <summary>
        /// Goes through Main.Initialize and PreferencesModel.OnInitialize as the preferences window
        /// does.
        /// </summary>
        public PreferencesModel Load()
        {
            if (!NewMain().Initialize())
            {
                throw new InvalidOperationException("Main.Initialize failed");
            }
            PreferencesModel model = new PreferencesModel();
            model.OnInitialize();
            return model;
        }

        public void EditUserSettings(Action<XmlDocument> edit)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(EncryptionUtil.DecryptFile(this.UserSettingsPath));
            edit(doc);
            doc.Save(this.UserSettingsPath);
            EncryptionUtil.EncryptFile(this.UserSettingsPath);
        }

        public UserSettingsXML ReadUserSettings()
        {
            return new UserSettingsXML().LoadFromXML(this.UserSettingsPath);
        }

        public void Dispose()
        {
            Directory.Delete(this.Root, true);
        }
    }
}
