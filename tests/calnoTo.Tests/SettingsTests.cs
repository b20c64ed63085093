/*
 * Exercises the helpers beneath the loaders: file encryption, the keyed MD5 phrase, the '=' hex
 * escapes, log lines, and reading Config.ini. The assembly attribute turns off parallel runs for
 * the whole test assembly. Tests across these classes share GlobalVariables.MainObj, the product
 * registry key and trace.log, and would disturb each other if run at once.
 */
using System;
using System.IO;
using System.Linq;
using calnoTo.Logic;
using calnoTo.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace calnoTo.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void EncryptedFileReadsBack()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<root>Café €</root>");
            EncryptionUtil.EncryptFile(path);
            // After encryption the file no longer holds the plain text.
            Assert.NotEqual("<root>Café €</root>", File.ReadAllText(path));
            // DecryptFile returns the text rather than rewriting the file, and it keeps é and €.
            Assert.Equal("<root>Café €</root>", EncryptionUtil.DecryptFile(path));
        }

        [Fact]
        public void Md5PhraseRoundTripsOnlyWithItsKey()
        {
            string cipher = EncryptionUtil.EncryptMD5("secret", "key one");
            Assert.NotEqual("secret", cipher);
            Assert.Equal("secret", EncryptionUtil.DecryptMD5(cipher, "key one"));
            // Decrypting with a different key does not give the phrase back.
            Assert.NotEqual("secret", EncryptionUtil.DecryptMD5(cipher, "key two"));
            // Input that is not base64 gives an empty string rather than an exception.
            Assert.Equal("", EncryptionUtil.DecryptMD5("not base64!", "key one"));
        }

        [Fact]
        public void Utf8EscapesFollowTheirStatedRules()
        {
            // '=' becomes "=3D", é its two UTF-8 bytes and € its three bytes E2 82 AC.
            Assert.Equal("a=3Db=C3=A9=E2=82=AC", Utility.Utility.EncodeToUTF8("a=bé€"));
            Assert.Equal("a=bé€", Utility.Utility.DecodeFromUTF8("a=3Db=C3=A9=E2=82=AC"));
            // An escape cut short at the end stops decoding; a null source gives an empty string.
            Assert.Equal("ab", Utility.Utility.DecodeFromUTF8("ab=C3=A"));
            Assert.Equal("", Utility.Utility.DecodeFromUTF8(null));
            // MakeByte reads two hex digits. Upper-case 'D' gives 0x3D, but lower-case 'd' gives
            // 0x30, the same as '0'.
            Assert.Equal(0x3D, Utility.Utility.MakeByte('3', 'D'));
            Assert.Equal(0x30, Utility.Utility.MakeByte('3', 'd'));
        }

        [Fact]
        public void LogLineCarriesItsTitle()
        {
            // A fresh GUID picks this test's lines out of the shared log.
            string marker = Guid.NewGuid().ToString();
            LogManager.WriteToFile(marker, LOG_TYPE.EXCEPTION);
            LogManager.WriteToFile(marker, LOG_TYPE.TRACE);
            string[] lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trace.log"))
                .Where(l => l.Contains(marker)).ToArray();
            Assert.Equal(2, lines.Length);
            // Lines come back in the order written. Each one holds its type's title string
            // directly followed by the message.
            Assert.Contains(GlobalConstants.LOG_EXCEPTION_STR + marker, lines[0]);
            Assert.Contains(GlobalConstants.LOG_DEBUG_STR + marker, lines[1]);
        }

        [Fact]
        public void ReadIniFileReadsTheShippedConfig()
        {
            Main main = new Main();
            main.ReadIniFile();
            // The expected values are those of the Config.ini shipped in the test output.
            Assert.Equal("selriTec", main.ProductName);
            Assert.Equal(@"SOFTWARE\Northbrook\selriTec", main.ProductRegKey);
            Assert.Equal("dranoDex", main.MetroExeName);
            Assert.Equal("selriTecDock.exe", main.SdExeName);
        }
    }
}
