/*
 * Each test lays out a fresh InstallFolder and disposes it at the end. It loads a PreferencesModel
 * through install.Load, changes model properties and calls SavePreferenceData, then checks the
 * result by reading the user settings file, the toolbar config or the HKLM Run key. Every Load
 * builds a new Main and runs Initialize again, so a later Load sees what earlier ones wrote. The
 * expected IDs, names and values all come from the shipped install and data files that
 * InstallFolder copies in.
 */
using System.IO;
using System.Linq;
using System.Xml;
using calnoTo.Class;
using calnoTo.Utility;
using Microsoft.Win32;
using Xunit;

namespace calnoTo.Tests
{
    /// <summary>
    /// Loading and saving the preferences through Main.Initialize and PreferencesModel, in an
    /// install folder laid out by InstallFolder.
    /// </summary>
    public class PreferencesTests
    {
        /// <summary>
        /// HKLM Run key where starting at startup is recorded as the value "selriTec Dock".
        /// </summary>
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// The first Load creates the user settings file, which does not exist before it, so that
        /// EditUserSettings has a file to decrypt. Every DontRemindAgain is then set to "y", and
        /// the second Load reads the edited file into a new model.
        /// </summary>
        private static PreferencesModel LoadWithDontRemindSet(InstallFolder install)
        {
            install.Load();
            install.EditUserSettings(doc =>
            {
                foreach (XmlNode node in doc.SelectNodes("//DontRemindAgain"))
                {
                    node.InnerText = "y";
                }
            });
            return install.Load();
        }

        [Fact]
        public void OnInitializeFillsEveryPage()
        {
            using (InstallFolder install = new InstallFolder())
            {
                PreferencesModel model = LoadWithDontRemindSet(install);

                // Installed executables and web widgets, less hidden, removed, fixed and uninstalled ones.
                Assert.Equal(new[] { 1, 2 }, model.DisplayableWidgetItems.Select(w => w.ID));
                Assert.All(model.DisplayableWidgetItems, w => Assert.True(w.IsActive));
                // Of the displayable widgets, only widget 1 is expected among those run at
                // startup.
                Assert.Equal(new[] { 1 }, model.RunComponentsAtStartUp.Select(w => w.ID));
                Assert.True(model.RunComponentsAtStartUp[0].IsActive);
                // IsCompValid: pending (3) and failed three times (5) are offered; installed (1, 11),
                // failed twice (4) and inactive (8) are not.
                Assert.Equal(new[] { 3, 5 }, model.UnavailableComponents.Select(w => w.ID));
                Assert.Equal(new[] { "Classic", "Midnight", "Ocean" }, model.ActiveTabletSkinList);
                Assert.Equal("Classic", model.ActiveTabletSkin);
                Assert.Equal(1, model.ActiveSkinType);
                Assert.True(model.StartAtStartUp);
                Assert.True(model.AutomaticUpdate);
                Assert.Equal(AutomaticUpdateCheck.atstartup, model.AutomaticUpdateCheck);
                Assert.True(model.AutomaticMsgFlash);
                Assert.True(model.IsActivated);
                Assert.Equal("1234567890", model.AccessCode);
                Assert.Equal("0987654321", model.PreActAccessCode);
                Assert.Equal(new[] { "Ms", "Ada", "Lovelace", "ada@selritec.example", "5550100" },
                    new[] { model.Saluation, model.FirstName, model.LastName, model.EmailAddress, model.PhoneNumber });
            }
        }

        [Fact]
        public void FirstRunCopiesTheDefaultWithOneItemPerWidget()
        {
            using (InstallFolder install = new InstallFolder())
            {
                // Before any Load there is no user settings file, so the first Load has to create
                // it from the default.
                Assert.False(File.Exists(install.UserSettingsPath));
                install.Load();
                // Loading a second time checks that the existing file is reused rather than
                // extended with duplicate items.
                install.Load();

                UserSettingsXML settings = install.ReadUserSettings();
                // Range(1, 11) gives IDs 1 to 11, one per widget. They are cast to double because
                // DbID is a double.
                Assert.Equal(Enumerable.Range(1, 11).Select(i => (double)i), settings.WidgetItemSettings.Select(w => w.DbID));
                Assert.All(settings.WidgetItemSettings, w => Assert.True(w.Enable));
                WidgetItemSetting backup = settings.WidgetItemSettings[0];
                Assert.Equal(DockItemType.executable, backup.Type);
                Assert.Equal("n", backup.RunAtStartup);
                Assert.False(backup.DontRemindSet);
                Assert.Equal(DockItemType.predefine, settings.WidgetItemSettings[1].Type);
            }
        }

        [Fact]
        public void SavingGeneralWritesSettingsAndRunKey()
        {
            using (InstallFolder install = new InstallFolder())
            {
                PreferencesModel model = install.Load();
                model.StartAtStartUp = true;
                model.AutomaticUpdateCheck = AutomaticUpdateCheck.monthly;
                model.AutomaticMsgFlash = false;
                // Only widget 2 is disabled, so the save must keep widget 1 enabled and flip only
                // widget 2.
                model.DisplayableWidgetItems.Single(w => w.ID == 2).Enable = false;
                model.SavePreferenceData();

                UserSettingsXML saved = install.ReadUserSettings();
                Assert.True(saved.StartAtStartup);
                // AutomaticUpdate is not touched, so it keeps the true value it was loaded with.
                Assert.True(saved.AutomaticUpdate);
                Assert.Equal(AutomaticUpdateCheck.monthly, saved.AutomaticUpdateCheck);
                Assert.False(saved.DisplayAlertNewMessage);
                Assert.False(saved.WidgetItemSettings.Single(w => w.DbID == 2).Enable);
                Assert.True(saved.WidgetItemSettings.Single(w => w.DbID == 1).Enable);
                using (RegistryKey run = Registry.LocalMachine.OpenSubKey(RunKey))
                {
                    // The Run value is the install root, a literal backslash and the dock exe
                    // name, even on a host whose separator is '/'.
                    Assert.Equal(install.Root + @"\selriTecDock.exe", run.GetValue("selriTec Dock"));
                }

                model.StartAtStartUp = false;
                model.AutomaticUpdate = false;
                model.SavePreferenceData();
                saved = install.ReadUserSettings();
                Assert.False(saved.StartAtStartup);
                Assert.False(saved.AutomaticUpdate);
                using (RegistryKey run = Registry.LocalMachine.OpenSubKey(RunKey))
                {
                    // Turning StartAtStartUp off removes the Run value rather than leaving an
                    // empty one.
                    Assert.Null(run.GetValue("selriTec Dock"));
                }
            }
        }

        [Fact]
        public void SavingAppearanceStoresTheSkinEscaped()
        {
            using (InstallFolder install = new InstallFolder())
            {
                PreferencesModel model = install.Load();
                // "Café=1" holds both a non-ASCII letter and '='. In the stored text é becomes its
                // UTF-8 bytes "=C3=A9" and '=' becomes "=3D".
                model.ActiveTabletSkin = "Café=1";
                model.SavePreferenceData();

                Assert.Contains("<activeTabletSkin>Caf=C3=A9=3D1</activeTabletSkin>", EncryptionUtil.DecryptFile(install.UserSettingsPath));
                // Reading the file back decodes the escapes to the original name.
                Assert.Equal("Café=1", install.ReadUserSettings().TabletSkinName);
            }
        }

        [Fact]
        public void SavingSkinChooserStoresTheSkinType()
        {
            using (InstallFolder install = new InstallFolder())
            {
                PreferencesModel model = install.Load();
                model.ActiveSkinType = GlobalConstants.MODERNVIEW;
                model.SavePreferenceData();

                Assert.Equal(GlobalConstants.MODERNVIEW, install.ReadUserSettings().SkinType);
                // A fresh Load reads the saved skin type back into the model, not only into the
                // file.
                Assert.Equal(GlobalConstants.MODERNVIEW, install.Load().ActiveSkinType);
            }
        }

        [Fact]
        public void SavingComponentsWritesBothFiles()
        {
            using (InstallFolder install = new InstallFolder())
            {
                PreferencesModel model = LoadWithDontRemindSet(install);
                // Run-at-startup of an executable widget is stored in the toolbar config, not in
                // the user settings.
                model.RunComponentsAtStartUp.Single(w => w.ID == 1).WidgetItem.clsWidgetExe.RunAtStartup = false;
                // Clearing IsActive on component 3 clears its DontRemindSet. Component 5 is left
                // alone and keeps the value set by LoadWithDontRemindSet.
                model.UnavailableComponents.Single(w => w.ID == 3).IsActive = false;
                model.SavePreferenceData();

                XMLConfigFile config = new XMLConfigFile().LoadFromXML(install.ToolbarConfigPath);
                Assert.False(config.WidgetItems.Single(w => w.ID == 1).clsWidgetExe.RunAtStartup);
                UserSettingsXML saved = install.ReadUserSettings();
                Assert.False(saved.WidgetItemSettings.Single(w => w.DbID == 3).DontRemindSet);
                Assert.True(saved.WidgetItemSettings.Single(w => w.DbID == 5).DontRemindSet);
            }
        }
    }
}
