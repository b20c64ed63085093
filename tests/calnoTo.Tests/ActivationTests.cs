/*
 * Covers two outside calls and how each is reached. The first test uses an InstallFolder, so the
 * registry points at a temp root, and checks that the activation reference exists only once
 * SDActivation.dll sits in the folder named by MetroExeName under that root. The second test
 * starts TowerData.exe under mono on the host and port of the configured TowerDataUrl. It waits
 * for the program's first output line before any request, sends valid, invalid and missing
 * addresses through TowerService.Call_API, and kills the process in a finally block.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using calnoTo.Logic;
using calnoTo.Utility;
using TowerDataService;
using Xunit;

namespace calnoTo.Tests
{
    /// <summary>
    /// Activation through the activation library's stand-in, and e-mail validation through the
    /// validation service's stand-in.
    /// </summary>
    public class ActivationTests
    {
        [Fact]
        public void ActivationLibraryIsLoadedFromTheProgramFolderAndRefuses()
        {
            using (InstallFolder install = new InstallFolder())
            {
                // With the install folder freshly laid out and no DLL copied yet, no reference is
                // expected.
                Assert.Null(SDActivation.GetSDActivationReference());

                string programFolder = Path.Combine(install.Root, GlobalVariables.MainObj.MetroExeName);
                Directory.CreateDirectory(programFolder);
                // The DLL is copied from the test output into Root\MetroExeName, and the next call
                // is expected to find it there.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SDActivation.dll"), Path.Combine(programFolder, "SDActivation.dll"));
                dynamic activate = SDActivation.GetSDActivationReference();
                Assert.NotNull(activate);

                // resultXML starts as "unchanged", so the empty-string check below proves the call
                // overwrote it.
                string resultXML = "unchanged", errorMessage = string.Empty;
                Assert.False(SDActivation.GetActivationInfo(activate, "1234567890", ref resultXML, ref errorMessage));
                Assert.Equal("ERR_INVALID_ACCESSCODE", errorMessage);
                Assert.Equal(string.Empty, resultXML);
                // errorMessage is reset so the next check proves StartActivation set the code
                // itself rather than keeping the earlier one.
                errorMessage = string.Empty;
                Assert.False(SDActivation.StartActivation(activate, "1234567890", ref errorMessage));
                Assert.Equal("ERR_INVALID_ACCESSCODE", errorMessage);
                // A plain object in place of the loaded reference still gives false, not an
                // exception.
                Assert.False(SDActivation.StartActivation(new object(), "1234567890", ref errorMessage));
            }
        }

        [Fact]
        public void CallApiValidatesThroughTheConfiguredService()
        {
            Uri service = new Uri(ConfigurationManager.AppSettings["TowerDataUrl"]);
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TowerData.exe") + "\" " + service.GetLeftPart(UriPartial.Authority) + "/");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process standIn = Process.Start(start))
            {
                try
                {
                    // Reading the first output line blocks until the program has printed
                    // "Listening", so no request is sent before the listener has started.
                    Assert.StartsWith("Listening", standIn.StandardOutput.ReadLine());
                    TowerRequest request = new TowerRequest { EmailAddress = "ada+dock@selritec.example", Validate_Email = ValidateEmail.Email, CorrectEmail = true };

                    TowerResponse valid = TowerService.Call_API("licence", request);
                    Assert.Equal(10, valid.status_code);
                    Assert.True(valid.email.ok);
                    // The address is split at '@', and the '+' in the local part passes the syntax
                    // check.
                    Assert.Equal(new[] { "ada+dock", "selritec.example" }, new[] { valid.email.username, valid.email.domain });

                    // Without '@' the syntax check fails, so the reply has ok false and the
                    // invalid status 400.
                    request.EmailAddress = "ada.selritec.example";
                    TowerResponse invalid = TowerService.Call_API("licence", request);
                    Assert.False(invalid.email.ok);
                    Assert.Equal(400, invalid.email.status_code);

                    // A null address is expected to come back as the service's missing-input
                    // answer, which has a top-level status other than 10 and no email member.
                    request.EmailAddress = null;
                    TowerResponse missing = TowerService.Call_API("licence", request);
                    Assert.NotEqual(10, missing.status_code);
                    Assert.Null(missing.email);
                }
                finally
                {
                    // The program loops on GetContext forever, so it is killed here whether or not
                    // an assertion failed.
                    standIn.Kill();
                }
            }
        }
    }
}
