/*
 * Builds a backup folder holding one contacts XML file with two contacts, points the app's product
 * folder at a temp location, and runs the backup analysis in two ways: by a user-data-type flag
 * and by a list of restore options. The analysis finishes asynchronously, so each run waits for
 * the view model to re-enable its function buttons. The test then reads back the parsed contacts,
 * and a `finally` block restores the product folder and deletes the temp tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels.Backup;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using TS.Foundation.Data.Restore;
using Xunit;

namespace Tests.ViewModel
{
    /// <summary>
    /// Tests in one xUnit collection run one at a time, which keeps the shared product-folder
    /// setting from being changed under this test.
    /// </summary>
    [Collection("Shared folders and trial counts")]
    public class AnalysisBackupViewModelTests
    {
        [Fact]
        public void BackupAnalysis_ListsTheContactsOfABackup()
        {
            string root = Path.Combine(Path.GetTempPath(), "analysis-" + Guid.NewGuid().ToString("N"));
            string backup = Path.Combine(root, "backup");
            string contacts = Path.Combine(backup, @"Contacts\Contacts.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(contacts));
            File.WriteAllText(contacts, "<ArrayOfContactInfoWrapper><ContactInfoWrapper><FirstName>Anna</FirstName>" +
                "<PhoneNumbers><PhoneNumberInfoWrapper><Number>+49170</Number></PhoneNumberInfoWrapper></PhoneNumbers></ContactInfoWrapper>" +
                "<ContactInfoWrapper><PhoneNumbers><PhoneNumberInfoWrapper><Number>+49171</Number></PhoneNumberInfoWrapper></PhoneNumbers></ContactInfoWrapper></ArrayOfContactInfoWrapper>");
            string product = DirectoryHelper.AppProductName;
            // The product folder is redirected into the temp root; the original is put back in
            // `finally`.
            DirectoryHelper.AppProductName = Path.Combine(root, "app");
            try
            {
                var done = new ManualResetEventSlim();
                // Re-enabling the buttons with true marks the end of the analysis.
                var viewModel = new AnalysisBackupViewModel { SetFunctionButtonsIsEnableAction = enabled => { if (enabled) done.Set(); } };

                viewModel.BackupAnalysis(backup, (uint)UserDataType.Contacts);

                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                Assert.True(viewModel.DataAnalysiSuccess);
                var items = viewModel.GetItems(RestoreOptionType.Contacts);
                Assert.Equal(new[] { "Anna", "+49171" }, items.ConvertAll(i => ((BackupContactInfo)i).Name));

                // Asked by restore option, the contacts come from that same backup.
                var byOption = new AnalysisBackupViewModel { SetFunctionButtonsIsEnableAction = enabled => { if (enabled) done.Set(); } };
                // The event is still set from the first run and must be cleared before waiting on
                // the second.
                done.Reset();
                byOption.BackupAnalysis(backup, new List<RestoreOptionType> { RestoreOptionType.Contacts });
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(2, byOption.GetItems(RestoreOptionType.Contacts).Count);
            }
            finally
            {
                DirectoryHelper.AppProductName = product;
                Directory.Delete(root, true);
            }
        }
    }
}
