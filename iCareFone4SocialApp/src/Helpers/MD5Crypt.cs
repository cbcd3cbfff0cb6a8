/*
 * Stores a backup-list password hash and its hint in an encrypted file next to the entry
 * executable. WriteMD5 hashes the password with repeated MD5 and serializes the hash and hint as
 * JSON. It then encrypts the JSON with DES and writes the hex text through SaveJson. ReadMD5
 * reverses these steps, and DeleteMD5 removes the file. DECEncrypt and DECDecrypt share one fixed
 * key, which also serves as the IV, and exchange data as hexadecimal strings.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Helpers
{
    /// <summary>
    /// 备份列表json文件MD5密码和密码提示
    /// </summary>
    public class BackupListMD5
    {
        /// <summary>
        /// 密码
        /// </summary>
        public string BackupListMD5Pwd { get; set; }

        /// <summary>
        /// 密码提示
        /// </summary>
        public string BackupListMD5PwdTip { get; set; }
    }

  public  class MD5Crypt
    {
        /// <summary>
        /// File name, relative to the entry assembly's folder, used by SaveJson, ReadMD5 and
        /// DeleteMD5; it is a public static field, so changing it moves all three to another file.
        /// </summary>
        public static string JSONFILENAME = "2d8dda27211e966a1d0c5f058ac9357a";

        /// <summary>
        /// DES密钥
        /// </summary>
        private static string deskey = "87654123";

        //简易锁
        private static readonly object _lockobj = new object();        


        /// <summary>
        /// DEC加密
        /// </summary>
        /// <param name="pToEncrypt"></param>
        /// <returns></returns>
        public static string DECEncrypt(string pToEncrypt)
        {
            // Uses the DES defaults of CBC mode and PKCS7 padding, so output fills whole 8-byte
            // blocks: a 5-byte input gives 8 bytes (16 hex characters), and an 8-byte input gives
            // 16 bytes (32 hex characters).
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = ASCIIEncoding.ASCII.GetBytes(deskey); //秘钥
            des.IV = System.Text.Encoding.ASCII.GetBytes(deskey); //IV            
            byte[] inputByteArray = Encoding.UTF8.GetBytes(pToEncrypt);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(),
                CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // Each byte becomes two uppercase hex digits, the form DECDecrypt parses.
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }


        /// <summary>
        /// DEC解密
        /// </summary>
        /// <param name="pToDecrypt"></param>
        /// <returns></returns>
        public static string DECDecrypt(string pToDecrypt)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // Two hex characters make one byte; an odd trailing character is ignored, and a
            // non-hex pair throws FormatException.
            byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
            for (int x = 0; x < pToDecrypt.Length / 2; x++)
            {
                int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }

            des.Key = ASCIIEncoding.ASCII.GetBytes(deskey);
            des.IV = System.Text.Encoding.ASCII.GetBytes(deskey);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(),
                CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Ciphertext with a bad length or bad padding throws CryptographicException here.
            cs.FlushFinalBlock();
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }


        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="count">次数</param>
        /// <returns></returns>
        public static string MD5Encrypt(string str, int count = 0)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(str);

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            //开始加密
            byte[] result = md5.ComputeHash(data);
            StringBuilder stb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                stb.Append(result[i].ToString("X2"));
            }

            // The count is how many rounds have already run. Starting from 0, the text is hashed
            // three times, each round hashing the previous round's 32-character lowercase hex; a
            // count of 2 or more hashes once.
            if (count >= 2)
                return stb.ToString().ToLower();
            count++;
            return MD5Encrypt(stb.ToString().ToLower(), count);
        }
        /// <summary>
        /// 储存加密后的json字符串
        /// </summary>
        /// <param name="backupListMD5"></param>
        public static void SaveJson(string backupListMD5)
        {
            try
            {
                LogHelper.WriteLog("File.WriteAllText:" + JSONFILENAME);
                string MD5JsonFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), JSONFILENAME);
                // The lock orders writes from threads in this process only; write errors are
                // logged and not rethrown.
                lock (_lockobj)
                {
                     File.WriteAllText(MD5JsonFilePath, backupListMD5);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("File.WriteAllText Exception",ex);
            }
            
        }
        /// <summary>
        /// MD5加密并储存
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="pwdTip"></param>
        public static void WriteMD5(string pwd, string pwdTip)
        {
            // Three MD5 rounds, from the default start count of 0.
            string md5 = MD5Encrypt(pwd, 0);
            string jsonStr = ObjSerializer.ObjectToJsonStr(new BackupListMD5()
            {
                BackupListMD5Pwd = md5,
                BackupListMD5PwdTip = pwdTip
            });

            // The hint is stored inside the encrypted JSON alongside the hash.
            SaveJson(DECEncrypt(jsonStr));


        }
        /// <summary>
        /// 获取备份列表json文件MD5密码和密码提示
        /// </summary>
        public static BackupListMD5 ReadMD5()
        {
            BackupListMD5 backupListMD5 = new BackupListMD5();

            string MD5JsonFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), JSONFILENAME);
            // Without the file, an object with both properties null is returned; decryption and
            // parse errors are not caught and reach the caller.
            if (File.Exists(MD5JsonFilePath))
            {
                backupListMD5 = ObjSerializer.JsonStrToObject<BackupListMD5>(DECDecrypt(File.ReadAllText(MD5JsonFilePath)));
            }
            return backupListMD5;
        }

        public static void DeleteMD5()
        {
            string MD5JsonFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), JSONFILENAME);
            if (File.Exists(MD5JsonFilePath))
            {
                File.Delete(MD5JsonFilePath);
            }
        }
    }
}
