namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The key server's answer to a code, key or captcha request: status sent / ok / verified / fail
    /// with a reason, the waits before the code can be asked again (seconds), a captcha image and,
    /// once a code is verified, the backup key.
    /// </summary>
    public class AuthWhatsAppKeyJson
    {
        public string Status { get; set; }

        public string Reason { get; set; }

        public string Image_blob { get; set; }

        public int Retry_after { get; set; }

        public int Sms_wait { get; set; }

        public int Voice_wait { get; set; }

        public int Wa_old_wait { get; set; }

        public string Key { get; set; }
    }
}
