// Stand-in for the maker's WhatsApp backup-key server (not published): keeps the accounts it knows (phone number
// → 64-digit backup key), sends a one-time code to the phone (kept as the phone's last message) by SMS, voice or
// the old-code way, and gives the key for the right code only; a code is used once. Also hands out a graphic
// captcha and checks its answer. Answers are the server's JSON (status sent / ok / fail with a reason).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace TS.Foundation.Apps.SocialApps.Local.WhatsApp
{
    public class WhatsAppKeyService
    {
        private static readonly Dictionary<string, string> _keys = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> _codes = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> _captchas = new Dictionary<string, string>();

        /// <summary>The account of the phone number backs its chats up with the key.</summary>
        public void RegisterAccount(string phone, string key64)
        {
            lock (_keys) { _keys[phone] = key64; }
        }

        /// <summary>The code the phone number last received; null when none was sent.</summary>
        public string SentCode(string phone)
        {
            lock (_keys) { return _codes.TryGetValue(phone, out string code) ? code : null; }
        }

        public string RequestCode(string phone, string method)
        {
            lock (_keys)
            {
                if (!_keys.ContainsKey(phone))
                {
                    return Reply("fail", "no_routes");
                }
                _codes[phone] = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
                return JsonConvert.SerializeObject(new { status = "sent", method, retry_after = 60, sms_wait = 60, voice_wait = 60, wa_old_wait = 60 });
            }
        }

        public string VerifyCode(string phone, string code)
        {
            lock (_keys)
            {
                if (code == null || !_codes.TryGetValue(phone, out string sent) || sent != code)
                {
                    return Reply("fail", "mismatch");
                }
                _codes.Remove(phone);
                return JsonConvert.SerializeObject(new { status = "ok", key = _keys[phone] });
            }
        }

        /// <summary>A new captcha for the phone number; the image is the text to type in.</summary>
        public string GetCaptcha(string phone)
        {
            string text = RandomNumberGenerator.GetInt32(10000).ToString("D4");
            lock (_keys) { _captchas[phone] = text; }
            return JsonConvert.SerializeObject(new { status = "sent", image_blob = Convert.ToBase64String(Encoding.ASCII.GetBytes(text)) });
        }

        public string VerifyCaptcha(string phone, string answer)
        {
            lock (_keys)
            {
                bool ok = answer != null && _captchas.TryGetValue(phone, out string text) && text == answer;
                _captchas.Remove(phone);
                return ok ? Reply("ok", "") : Reply("fail", "bad_captcha");
            }
        }

        private static string Reply(string status, string reason)
        {
            return JsonConvert.SerializeObject(new { status, reason });
        }
    }
}
