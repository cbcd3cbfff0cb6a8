/*
 * Request body for the logon call. The lowercase property names are serialized as the JSON keys
 * unchanged.
 */
namespace CommonRegister.Models.HttpJsons
{
    /// <summary>
    /// Body of POST /v1/account/login.
    /// </summary>
    class LogonRequestJson
    {
        public string account { get; set; }

        public string password { get; set; }

        public int pid { get; set; }

        public string uuid { get; set; }

        public string[] devices { get; set; }

        public string license_id { get; set; }
    }
}
