namespace CommonRegister.Models.HttpJsons
{
    /// <summary>
    /// The logged-on user as the server answers it, plus the code used (Password) and the PC it was
    /// recorded on (RegisterPCID); stored encrypted between starts.
    /// </summary>
    public class LogonResponseData
    {
        public string email { get; set; }

        public string phone { get; set; }

        public string uid { get; set; }

        public string token { get; set; }

        public string Password { get; set; }

        public string RegisterPCID { get; set; }

        public AuthInfo auth { get; set; } = new AuthInfo();
    }
}
