/*
 * Each member is one bit of a uint, so choices combine with | and are tested with & or HasFlag.
 * Bits 0 through 21 are used.
 */
using System;

namespace ICareFone.ViewModel.Enums
{
    /// <summary>Data kinds chosen for a backup analysis, as bits of one option word.</summary>
    [Flags]
    public enum UserDataType : uint
    {
        AppApplications = 1u << 0,
        AppData = 1u << 1,
        AppDocuments = 1u << 2,
        AppMedias = 1u << 3,
        AudioBooks = 1u << 4,
        Bookmarks = 1u << 5,
        Calendar = 1u << 6,
        CallHistory = 1u << 7,
        Contacts = 1u << 8,
        KIK = 1u << 9,
        Line = 1u << 10,
        Messages = 1u << 11,
        Notes = 1u << 12,
        Photos = 1u << 13,
        Reminders = 1u << 14,
        SafariHistory = 1u << 15,
        ViberDownload = 1u << 16,
        VideoAndMusic = 1u << 17,
        VoiceMails = 1u << 18,
        VoiceMemos = 1u << 19,
        WhatsApp = 1u << 20,
        /// <summary>
        /// Highest bit in use. As an example, Contacts | Photos = 256 + 8192 = 8448.
        /// </summary>
        eBooks = 1u << 21
    }
}
