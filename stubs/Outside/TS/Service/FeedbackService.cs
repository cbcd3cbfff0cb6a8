// Stand-in for the maker's feedback server client (not published): zips a reported file and keeps
// each feedback in its own list; it refuses a feedback without email or text.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace TS.Service
{
    public class FeedbackService : IFeedbackService
    {
        private static readonly List<string[]> _Received = new List<string[]>();
        private string _Attachment;

        public event FeedbackCompletedEventHandler FeedbackCompletedEvent;

        public void ReportFile(string productId, string file, ref string zipFile)
        {
            zipFile = Path.Combine(Path.GetTempPath(), productId + "_" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".zip");
            using (var zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(file, Path.GetFileName(file));
            }
            _Attachment = zipFile;
        }

        public void Feedback(int productId, string email, string content, string attachment)
        {
            bool accepted = !string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(content);
            if (accepted)
            {
                lock (_Received)
                {
                    _Received.Add(new[] { productId.ToString(), email, content, attachment ?? _Attachment });
                }
            }
            FeedbackCompletedEvent?.Invoke(accepted);
        }
    }
}
