/*
 * Feeds the loaders small hand-written XML documents, each written to a temp file and encrypted by
 * Encrypted, so a test controls exactly which elements are present. The expected values pin down
 * the parsing rules: which spellings of a flag count as true, what a missing element defaults to,
 * and that a value that fails to parse makes LoadFromXML return null. The toolbar tests call
 * NewMain first so GlobalVariables.MainObj holds a fresh Main with Config.ini read. The
 * widget-check and restart tests use a full InstallFolder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using calnoTo.Class;
using calnoTo.Logic;
using calnoTo.Utility;
using Xunit;

namespace calnoTo.Tests
{
    /// <summary>
    /// The rules that loading and saving rest on: the widget checks, the flag rules and defaults
    /// of both loaders, subscriptions, and restarting the dock program.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Writes the XML to a new temp file and encrypts it in place, because the loaders read
        /// files in that encrypted form.
        /// </summary>
        private static string Encrypted(string xml)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, xml);
            EncryptionUtil.EncryptFile(path);
            return path;
        }

        [Fact]
        public void WidgetChecksFollowTheToolbarConfig()
        {
            using (InstallFolder install = new InstallFolder())
            {
                install.Load();
                // The checks return 1 or 0, matched here against the widgets of the shipped
                // toolbar config as loaded by install.Load.
                Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { 1, 3, 5, 11 }.Select(id => Utility.Utility.CheckInstalledWidget(id)));
                // An ID not in the config (99) gives 1 from CheckRemovedWidget but 0 from
                // IsWidgetHidden and CheckDragableWidget.
                Assert.Equal(new[] { 0, 1, 1 }, new[] { 9, 2, 99 }.Select(id => Utility.Utility.CheckRemovedWidget(id)));
                Assert.Equal(new[] { 1, 0, 0 }, new[] { 6, 2, 99 }.Select(id => Utility.Utility.IsWidgetHidden(id)));
                Assert.Equal(new[] { 0, 1, 0 }, new[] { 10, 2, 99 }.Select(id => Utility.Utility.CheckDragableWidget(id)));
            }
        }

        [Fact]
        public void ToolbarConfigFlagsAndDefaults()
        {
            InstallFolder.NewMain();
            XMLConfigFile config = new XMLConfigFile().LoadFromXML(Encrypted(
                "<iyogitoolbarconfig><IS_DEMO_VERSION>y</IS_DEMO_VERSION><SubscriptionExpired>Y</SubscriptionExpired>" +
                "<automatic_update state='yes'><daily>no</daily><monthly>no</monthly><atstartup>yes</atstartup></automatic_update>" +
                "<Product_Name> selri3DTec=C3=A9 </Product_Name><Message_Center><automatic_update state='yes'>" +
                "<daily>no</daily><monthly>yes</monthly><atstartup>no</atstartup></automatic_update></Message_Center><widgtlist>" +
                "<widgetitem><id>1</id><ExecutionMode>Executable</ExecutionMode><RunAtStartup>y</RunAtStartup><IsHidden>yes</IsHidden></widgetitem>" +
                "<widgetitem><id>2</id><ExecutionMode>URL widget</ExecutionMode><Dragable>n</Dragable><IsActivateNow>Y</IsActivateNow></widgetitem>" +
                "</widgtlist></iyogitoolbarconfig>"));

            // automatic_update with all three frequencies present is read.
            Assert.True(config.AutomaticUpdate);
            // All three frequencies are present and only atstartup is "yes", so it is the
            // frequency chosen.
            Assert.Equal(AutomaticUpdateCheck.atstartup, config.AutomaticUpdateCheck);
            // The message center's automatic_update is read from its own frequencies.
            Assert.True(config.AutomaticMsgFlash);
            // The same element inside Message_Center is read on its own, giving monthly there
            // while the top level gives atstartup.
            Assert.Equal(MessageFlashCheck.msg_monthly, config.MessageFlashCheck);
            // Top-level flags take only a lower-case "y"; widget flags take "y" or "Y", not "yes".
            Assert.True(config.IsDemoVer);
            // "Y" at top level is not accepted, so SubscriptionExpired stays false.
            Assert.False(config.SubscriptionExpired);
            Assert.True(config.WidgetItems[0].clsWidgetExe.RunAtStartup);
            // IsHidden "yes" is not one of the accepted spellings, so the widget stays visible.
            Assert.False(config.WidgetItems[0].IsHidden);
            // Widget 1 has no Dragable element and defaults to draggable. Widget 2 turns it off
            // with "n".
            Assert.True(config.WidgetItems[0].IsDragable);
            Assert.False(config.WidgetItems[1].IsDragable);
            // Without a subscription code the user is not registered, so nothing activates now.
            Assert.False(config.WidgetItems[1].IsActivateNow);
            // Without a UserName element the literal "UserName" is used, and a missing
            // DisplayTheme gives 0.
            Assert.Equal("UserName", config.UserName);
            Assert.Equal(0, config.DisplayTheme);
            Assert.Equal("selriTecé", config.ProdName);
        }

        [Fact]
        public void ToolbarConfigLoadsWithoutMessageCenterAndGivesNullWhenParsingFails()
        {
            InstallFolder.NewMain();
            XMLConfigFile config = new XMLConfigFile().LoadFromXML(Encrypted(
                "<iyogitoolbarconfig><validation><accesscode>111</accesscode></validation>" +
                "<widgtlist><widgetitem><id>1</id><ExecutionMode>Executable</ExecutionMode></widgetitem></widgtlist></iyogitoolbarconfig>"));
            // The access code is read from validation/accesscode, and a file with no
            // Message_Center still loads.
            Assert.Equal("111", config.AccessCode);
            Assert.Single(config.WidgetItems);

            // A non-numeric DisplayTheme together with an empty Message_Center makes the whole
            // load return null rather than throw.
            Assert.Null(new XMLConfigFile().LoadFromXML(Encrypted(
                "<iyogitoolbarconfig><DisplayTheme>dark</DisplayTheme><Message_Center /></iyogitoolbarconfig>")));
        }

        [Fact]
        public void UserSettingsFlagsAndDefaults()
        {
            UserSettingsXML settings = new UserSettingsXML().LoadFromXML(Encrypted(
                "<iyogitoolbar_user_settings><Alert_NewMessage>Yes</Alert_NewMessage><ReportLogUpdated>yes</ReportLogUpdated>" +
                "<appearance><transparency></transparency><SkinType>3</SkinType><Label><Bold>Y</Bold><Italics>yes</Italics></Label></appearance>" +
                "<widgetlist><widgetitem><id>1</id><type>Executable</type></widgetitem>" +
                "<widgetitem><id>2</id><type>userdefine</type><enable>yes</enable><targetpath>http://a.example</targetpath></widgetitem>" +
                "<widgetitem><id>3</id><type>URL widget</type><enable>YES</enable></widgetitem></widgetlist></iyogitoolbar_user_settings>"));

            // Missing start_at_startup gives false, while a missing automatic update gives true.
            Assert.False(settings.StartAtStartup);
            // Alert_NewMessage accepts "Yes" but ReportLogUpdated does not accept "yes", so each
            // flag has its own accepted spelling.
            Assert.True(settings.DisplayAlertNewMessage);
            Assert.False(settings.ReportLogUpdated);
            Assert.True(settings.AutomaticUpdate);
            // An empty transparency element gives 0.
            Assert.Equal(0, settings.Transparency);
            Assert.Equal(3, settings.SkinType);
            // Bold "Y" counts as true and Italics "yes" does not.
            Assert.True(settings.Bold);
            Assert.False(settings.Italics);
            WidgetItemSetting exe = settings.WidgetItemSettings[0];
            // An executable item with no enable, path or remind elements defaults all three flags
            // to true.
            Assert.True(exe.Enable && exe.AbsolutePath && exe.DontRemindSet);
            Assert.Equal(DockItemType.userdefine, settings.WidgetItemSettings[1].Type);
            // A userdefine item with enable "yes" ends up disabled.
            Assert.False(settings.WidgetItemSettings[1].Enable);
            // Type "URL widget" maps to predefine, and its enable "YES" counts as true.
            Assert.Equal(DockItemType.predefine, settings.WidgetItemSettings[2].Type);
            Assert.True(settings.WidgetItemSettings[2].Enable);
        }

        [Fact]
        public void UserSettingsThatFailToParseGiveNull()
        {
            // A Bandwidth value of "fast" fails to parse, so the load gives null.
            Assert.Null(new UserSettingsXML().LoadFromXML(Encrypted(
                "<iyogitoolbar_user_settings><start_at_startup>yes</start_at_startup><Bandwidth>fast</Bandwidth></iyogitoolbar_user_settings>")));
            // A document whose root is not the settings element also gives null.
            Assert.Null(new UserSettingsXML().LoadFromXML(Encrypted("<other />")));
        }

        [Fact]
        public void GetUserSubscriptionsReadsEachEntry()
        {
            var list = Utility.Utility.GetUserSubscriptions(
                "<ArrayOfInputUserData><InputUserData><StatusCode>US003</StatusCode><ProductName>Dock</ProductName>" +
                "<AccessCode>111</AccessCode></InputUserData><InputUserData /></ArrayOfInputUserData>");
            // The empty second InputUserData entry is dropped, leaving one subscription.
            Assert.Single(list);
            // A missing StatusMsg is read as an empty string, not null.
            Assert.Equal(new[] { "US003", "", "Dock", "111" },
                new[] { list[0].StatusCode, list[0].StatusMsg, list[0].ProductName, list[0].AccessCode });
            // An empty list gives an empty result, while an empty string or malformed XML gives
            // null.
            Assert.Empty(Utility.Utility.GetUserSubscriptions("<ArrayOfInputUserData />"));
            Assert.Null(Utility.Utility.GetUserSubscriptions(""));
            Assert.Null(Utility.Utility.GetUserSubscriptions("<unclosed>"));
        }

        [Fact]
        public void StartStopExeRestartsTheDockFromTheInstallFolder()
        {
            using (InstallFolder install = new InstallFolder())
            {
                // A native program named as the dock, so that it is found by its process name.
                string dock = Path.Combine(install.Root, GlobalVariables.MainObj.SdExeName);
                // A copy of /bin/sleep named as SdExeName, made executable and run for 60 seconds,
                // stands for the running dock.
                File.Copy("/bin/sleep", dock);
                Process.Start("chmod", "+x " + dock).WaitForExit();
                Process running = Process.Start(dock, "60");

                IPC.StartStopExe();

                // The sleeping process exiting within 5 seconds shows that StartStopExe stopped
                // it.
                Assert.True(running.WaitForExit(5000));
                string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trace.log"));
                // trace.log is shared by all tests, so LastIndexOf finds this run's start path,
                // which is the install root plus "\selriTecDock.exe". "Process start" must be
                // logged after it.
                int started = log.LastIndexOf(install.Root + @"\selriTecDock.exe");
                Assert.True(started >= 0);
                Assert.Contains("Process start", log.Substring(started));
            }
        }
    }
}
