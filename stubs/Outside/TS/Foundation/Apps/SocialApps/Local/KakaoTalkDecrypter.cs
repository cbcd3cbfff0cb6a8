// Stand-in for the maker's native KakaoTalk message decrypter (not published). In a backup folder the stand-in's
// KakaoTalk keeps its account id in "KakaoTalk/user_id" and each message as "KakaoTalk/Messages/<name>.enc",
// encrypted with a key from that id (AES, its own scheme: Encrypt is the app's side). DecryptMessages writes each
// message's text beside it as "<name>.txt". Codes: 100001 no KakaoTalk data in the folder, 100021 a message that
// does not open with the account's key, 19 the progress callback asked to stop.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TS.Foundation.Apps.SocialApps.Local
{
    public class KakaoTalkDecrypter
    {
        /// <summary>Begins every stored text, so a wrong key shows.</summary>
        private const string Marker = "kakao:";

        private static Aes Cipher(string userId)
        {
            Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(userId));
            aes.IV = new byte[16];
            return aes;
        }

        /// <summary>The app's side: a message text as KakaoTalk stores it for the account.</summary>
        public static byte[] Encrypt(string userId, string text)
        {
            using (Aes aes = Cipher(userId))
            {
                return aes.EncryptCbc(Encoding.UTF8.GetBytes(Marker + text), aes.IV);
            }
        }

        public int DecryptMessages(string backupPath, Func<int, int, bool> progress)
        {
            string idFile = Path.Combine(backupPath, "KakaoTalk", "user_id");
            string folder = Path.Combine(backupPath, "KakaoTalk", "Messages");
            if (!File.Exists(idFile) || !Directory.Exists(folder))
            {
                return 100001;
            }
            string[] messages = Directory.GetFiles(folder, "*.enc");
            using (Aes aes = Cipher(File.ReadAllText(idFile).Trim()))
            {
                for (int i = 0; i < messages.Length; i++)
                {
                    string text;
                    try
                    {
                        text = Encoding.UTF8.GetString(aes.DecryptCbc(File.ReadAllBytes(messages[i]), aes.IV));
                    }
                    catch (CryptographicException)
                    {
                        return 100021;
                    }
                    if (!text.StartsWith(Marker, StringComparison.Ordinal))
                    {
                        return 100021;
                    }
                    File.WriteAllText(Path.ChangeExtension(messages[i], ".txt"), text.Substring(Marker.Length));
                    if (!progress(i + 1, messages.Length))
                    {
                        return 19;
                    }
                }
            }
            return 0;
        }
    }
}
