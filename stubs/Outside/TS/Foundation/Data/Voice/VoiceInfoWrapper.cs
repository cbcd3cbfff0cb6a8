// Stand-in for the maker's TS.Foundation.Data.Voice.VoiceInfoWrapper (not published): a voice memo or voicemail in a backup.
using System;

namespace TS.Foundation.Data.Voice
{
    public class VoiceInfoWrapper
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public long Size { get; set; }

        public int Duration { get; set; }

        public DateTime Date { get; set; }
    }
}
