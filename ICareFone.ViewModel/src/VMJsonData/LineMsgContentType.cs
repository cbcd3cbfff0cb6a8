/*
 * Defines the integer codes that label the kind of content a chat message carries. The codes run
 * from -1 (no content) through 0 to 61 for text, media, calls, payments, group and system events,
 * polls and votes.
 */
namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Every member has an explicit value, so moving or inserting lines does not renumber anything.
    /// Changing a number, however, changes which member any integer already stored or compared
    /// against maps to.
    /// </summary>
    public enum LineMsgContentType
    {
        /// <summary>
        /// Since -1 lies outside the 0-based run, default(LineMsgContentType) is 0, which is
        /// MSG_CONTENT_TEXT, not this member.
        /// </summary>
        MSG_CONTENT_NONE = -1,

        MSG_CONTENT_TEXT = 0,
        MSG_CONTENT_PIC = 1,
        MSG_CONTENT_AUDIO = 2,
        MSG_CONTENT_VIDEO = 3,
        MSG_CONTENT_FILE_ATTACH = 4,
        MSG_CONTENT_INSTANT_VIDEO = 5,
        MSG_CONTENT_STICKER = 6,
        MSG_CONTENT_LOCATION = 7,
        MSG_CONTENT_CONTACT_CARD = 8,
        MSG_CONTENT_VOICE_CALL = 9,
        MSG_CONTENT_VIDEO_CALL = 10,
        MSG_CONTENT_RED_PACKET = 11,
        MSG_CONTENT_MONEY_TRANSFER = 12,
        MSG_CONTENT_SYSTEM_MESSAGE = 13,
        MSG_CONTENT_PIC_AND_TEXT = 14,
        MSG_CONTENT_VIDEO_AND_TEXT = 15,
        MSG_CONTENT_COUPONS_CARD = 16,
        MSG_CONTENT_EMOJI = 17,
        MSG_CONTENT_SMALL_APP = 18,
        MSG_CONTENT_SUBSCRIBE_NEWS = 19,
        MSG_CONTENT_GROUP_CHANGE_SUBJECT = 20,
        MSG_CONTENT_GROUP_ADD_IN = 21,
        MSG_CONTENT_GROUP_ONE_TO_ONE_ADD = 22,
        MSG_CONTENT_GROUP_LEFT = 23,
        MSG_CONTENT_GROUP_BROADCAST = 24,
        MSG_CONTENT_GROUP_CREATE = 25,
        MSG_CONTENT_GROUP_SELF_ADD = 26,
        MSG_CONTENT_SUBSCRIPTION = 27,
        MSG_CONTENT_GROUP_CHANGE_DESCRIPTION = 28,
        MSG_CONTENT_GROUP_CHANGE_PROFILE = 29,
        MSG_CONTENT_URL_LINK = 30,
        MSG_CONTENT_MESSAGE_DELETED = 31,
        MSG_CONTENT_GROUP_MEMBER_REMOVE = 32,
        MSG_CONTENT_SHARE_LOCATION = 33,
        MSG_CONTENT_GROUP_BECOME_ADMIN = 34,
        MSG_CONTENT_GROUP_REMOVE_ADMIN = 35,
        MSG_CONTENT_GROUP_ADD_BY_LINK = 36,
        MSG_CONTENT_CHANGE_NUM = 37,
        MSG_CONTENT_GROUP_CHANGE_NUM = 38,
        MSG_CONTENT_OFFICIAL_COUNT = 39,
        MSG_CONTENT_END_TO_END_ENCRYPTED = 40,
        MSG_CONTENT_BUSINESS_ACCOUNT = 41,
        MSG_CONTENT_WAIT_MESSAGE = 42,
        MSG_CONTENT_GROUP_EDIT_ONLY_ADMIN = 43,
        MSG_CONTENT_GROUP_EDIT_ALLOW_ALL = 44,
        MSG_CONTENT_GROUP_SEND_ONLY_ADMIN = 45,
        MSG_CONTENT_GROUP_SEND_ALLOW_ALL = 46,
        MSG_CONTENT_EPHEMERAL_ON = 47,
        MSG_CONTENT_EPHEMERAL_OFF = 48,
        /// <summary>
        /// Despite its name, this member is just the value 49, and further members follow it up to
        /// 61.
        /// </summary>
        MSG_CONTENT_COUNT = 49,
        MSG_CONTENT_UNSEND = 50,
        MSG_CONTENT_INVITE_CONTACT = 51,
        MSG_CONTENT_CHANGE_GROUP_NAME = 52,
        MSG_CONTENT_DELETE_CONTACT = 53,
        MSG_CONTENT_NOT_AUTO_INVITE = 54,
        MSG_CONTENT_DISABLE_URL_INVITE = 55,
        MSG_CONTENT_ENABLE_URL_INVITE = 56,
        MSG_CONTENT_CONTACT_LEAVE = 57,
        MSG_CONTENT_POLL = 58,
        MSG_CONTENT_SCHEDULE = 59,
        MSG_CONTENT_CLIMB = 60,
        /// <summary>
        /// This is the highest defined value. Casting any other int still succeeds, so only
        /// Enum.IsDefined tells a listed value from an unlisted one.
        /// </summary>
        MSG_CONTENT_VOTE = 61,
    }
}
