/*
 * Turns a JSON string of app media records into two lists: one app entry per distinct type name in
 * apps, and one file entry per convertible record in items. Both lists are appended to, not
 * cleared, so app entries already present are reused rather than duplicated.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ICareFone.ViewModel.Helpers;
using TSFoundData = TS.Foundation.Data;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;

namespace ICareFone.ViewModel.VMJsonData
{
    public class AppMediaParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<TSFoundData.ISelectableItem> items, List<TSFoundData.ISelectableItem> apps)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            // A null result leaves both lists untouched.
            var messages = ParseMedia(info);
            if (messages == null)
            {
                return;
            }

            foreach (var media in messages)
            {
                if (media != null)
                {
                    string applicationName = media.type;
                    // Matches on Application equal to the record's type; entries in apps that are
                    // not BackupAppInfo give null here and never match.
                    TSFoundData.ISelectableItem app = apps.FirstOrDefault(x => (x as BackupAppInfo)?.Application == applicationName);
                    if (app == null)
                    {
                        // The first record seen for an application supplies its cover path, and
                        // later records of the same application leave that cover as it is.
                        app = new BackupAppInfo { Application = applicationName, Cover = media.backup_path };
                        apps.Add(app);
                    }

                    BackupAppFileInfo fileInfo = ConvertAppFileInfo(media);
                    if (fileInfo != null)
                    {
                        items.Add(fileInfo);
                    }
                }
            }
        }
    }
}
