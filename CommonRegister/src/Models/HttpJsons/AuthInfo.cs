using System;
using Newtonsoft.Json;

namespace CommonRegister.Models.HttpJsons
{
    /// <summary>
    /// The account's licence: expiry (Unix seconds, 0 = none) and used/total devices and PCs (-1 =
    /// unlimited).
    /// </summary>
    public class AuthInfo
    {
        public long expire_time { get; set; }

        public int total_devices { get; set; }

        public int used_devices { get; set; }

        public int total_pcs { get; set; }

        public int used_pcs { get; set; }

        [JsonIgnore]
        public bool IsExpired
        {
            get { return expire_time > 0 && DateTimeOffset.UtcNow.ToUnixTimeSeconds() > expire_time; }
        }
    }
}
