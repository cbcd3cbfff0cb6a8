/*
 * Holds the resource-dictionary keys as constants, so the backup helpers look texts up by a
 * checked name instead of a literal. Every constant's value equals its own name, so renaming a
 * constant must still leave its value matching the resource entry.
 */
namespace ICareFone.ViewModel.Data
{
    /// <summary>Resource keys of the texts the backup helpers show.</summary>
    public static class StrKey
    {
        public const string Android_to_ios_verify_WhatsApp_account = "Android_to_ios_verify_WhatsApp_account";
        public const string Download_backup_data = "Download_backup_data";
        /// <summary>
        /// The name and key are cut short mid-phrase. The value must match the resource entry
        /// character for character, including the cut-off ending.
        /// </summary>
        public const string Please_do_not_sync_data_while_using_this_feature_t = "Please_do_not_sync_data_while_using_this_feature_t";
        public const string Select_backup_history = "Select_backup_history";
        public const string Sign_in_to_Google_Drive = "Sign_in_to_Google_Drive";
        /// <summary>
        /// Same cut-off key as above; keep it matching the resource entry exactly.
        /// </summary>
        public const string The_key_verification_is_only_available_if_you_enab = "The_key_verification_is_only_available_if_you_enab";
        /// <summary>
        /// Cut-off key as well, with its trailing underscore part of the value.
        /// </summary>
        public const string We_value_your_privacy_and_data_security_and_won_t_ = "We_value_your_privacy_and_data_security_and_won_t_";
        public const string create_whatsApp_backup = "create_whatsApp_backup";
        public const string decompressing_backup = "decompressing_backup";
        public const string donot_disconnect_device_during_backup_process = "donot_disconnect_device_during_backup_process";
        public const string downloading_failed = "downloading_failed";
        public const string failed_get_whatsApp_data_from_android_source_device = "failed_get_whatsApp_data_from_android_source_device";
        public const string feedback_link = "feedback_link";
        /// <summary>
        /// EResourceKeys holds a constant with this same value, so both classes resolve to one
        /// resource entry, and changing the text changes it for both views.
        /// </summary>
        public const string free_up_space = "free_up_space";
        public const string generate_backup_for_view_and_restore = "generate_backup_for_view_and_restore";
        public const string generate_restore_data_failed = "generate_restore_data_failed";
        public const string generate_restored_data = "generate_restored_data";
        public const string generating_backup_for_view_and_restore = "generating_backup_for_view_and_restore";
        public const string generating_restore_data = "generating_restore_data";
        public const string get_whatsApp_data_from_backed_up_device = "get_whatsApp_data_from_backed_up_device";
        public const string getting_WhatsApp_data_from_android_source_device = "getting_WhatsApp_data_from_android_source_device";
        public const string icloud_backup_notdata = "icloud_backup_notdata";
        public const string icloud_decompress_backup = "icloud_decompress_backup";
        public const string icloud_decrypt_failed = "icloud_decrypt_failed";
        public const string icloud_downloadfirst = "icloud_downloadfirst";
        public const string icloud_downloading_backup = "icloud_downloading_backup";
        public const string icloud_login = "icloud_login";
        public const string network_error = "network_error";
        public const string note_1 = "note_1";
        public const string note_2 = "note_2";
        /// <summary>
        /// Distinct from the try_again_tag key in EResourceKeys; the two values name different
        /// entries.
        /// </summary>
        public const string try_again_button = "try_again_button";
        public const string unknown_error_occured = "unknown_error_occured";
        public const string verify_whatsApp_backup_account = "verify_whatsApp_backup_account";
    }
}
