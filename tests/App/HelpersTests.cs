/*
 * Exercises three shared helpers against real files: the settings singleton falling back to
 * defaults when its JSON file cannot be parsed and then saving a proxy that reads back as IP and
 * port, ExcelHelper turning a JSON array into a table, and the password file that MD5Crypt writes,
 * reads and deletes. The collection attribute runs these tests one after another with the other
 * classes that share folders and trial counts.
 */
using System;
using System.IO;
using iCareFone4SocialApp.Helpers;
using TS.Common.Helper;
using Xunit;

namespace Tests.App
{
    [Collection("Shared folders and trial counts")]
    public class HelpersTests
    {
        [Fact]
        public void Settings_DefaultsWrittenWhenFileIsBad_AndReadBack()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // The test moves into a fresh temporary folder before the singleton is first read, and
            // the finally block moves back and deletes the folder.
            string old = Environment.CurrentDirectory;
            try
            {
                // Unparsable JSON, so the singleton's read must fall back to the defaults asserted
                // below.
                File.WriteAllText(Path.Combine(folder, Settings.JSONFILENAME), "{ not json");
                Environment.CurrentDirectory = folder;
                Settings settings = Settings.InStance;
                Assert.False(settings.IsEnableLogTest);
                Assert.True(settings.IsBugCollected);
                Assert.Null(settings.Proxy);

                settings.Proxy = "10.0.0.2:8080";
                Settings.SaveSettings();
                // The saved file is read back by path with a fresh deserializer, not through the
                // singleton.
                Settings read = ObjSerializer.JsonFileToObject<Settings>(Path.Combine(folder, Settings.JSONFILENAME));
                read.GetIPPort(out string ip, out string port);
                Assert.Equal(("10.0.0.2", "8080"), (ip, port));

                // A value with several colons: the test expects GetIPPort to leave both outputs
                // empty.
                read.Proxy = "fe80::1:8080";
                read.GetIPPort(out ip, out port);
                Assert.Equal(("", ""), (ip, port));
            }
            finally
            {
                // Clears the proxy on the shared singleton so that later tests do not see this
                // test's value.
                Settings.InStance.Proxy = null;
                Environment.CurrentDirectory = old;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ExcelHelper_ToDataTable_ReadsRows_AndStopsAtEmptyObject()
        {
            // The empty third object ends the reading. Cy's row after it is not added, which gives
            // two rows and the two columns from the first object.
            var table = ExcelHelper.ToDataTable("[{\"Name\":\"Ann\",\"Phone\":\"123\"},{\"Name\":\"Bob\",\"Phone\":\"456\"},{},{\"Name\":\"Cy\",\"Phone\":\"789\"}]");
            Assert.Equal(2, table.Columns.Count);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Bob", table.Rows[1]["Name"]);

            // A null first value and a key that only a later object has each keep their rows.
            var mixed = ExcelHelper.ToDataTable("[{\"Name\":null},{\"Name\":\"Bob\",\"Phone\":\"456\"}]");
            Assert.Equal(2, mixed.Rows.Count);
            Assert.Equal(("Bob", "456"), (mixed.Rows[1]["Name"], mixed.Rows[1]["Phone"]));
        }

        [Fact]
        public void MD5Crypt_PasswordFile_RoundTrip()
        {
            try
            {
                MD5Crypt.WriteMD5("secret", "my tip");
                BackupListMD5 read = MD5Crypt.ReadMD5();
                Assert.Equal(MD5Crypt.MD5Encrypt("secret"), read.BackupListMD5Pwd);
                // Differs from the stored password only in letter case, so the stored hash must
                // depend on case.
                Assert.NotEqual(MD5Crypt.MD5Encrypt("Secret"), read.BackupListMD5Pwd);
                Assert.Equal("my tip", read.BackupListMD5PwdTip);
            }
            finally
            {
                MD5Crypt.DeleteMD5();
            }
            // After DeleteMD5, ReadMD5 must still return an object, with a null password.
            Assert.Null(MD5Crypt.ReadMD5().BackupListMD5Pwd);
        }
    }
}
