/*
 * Uploads a block of text to a log-collection server as a multipart form post. UploadFile writes
 * the text to a timestamped file in a gbwhatsTemp folder beside the entry executable. It reads
 * that file back as the form's file part and posts it with fixed product, version and catalogue
 * fields, then deletes the file once a response arrives. The result is true only for an HTTP 200
 * reply, and every exception is logged and turned into false.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Net.Http;
using System.Net;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Helpers;
using static System.String;

namespace iCareFone4SocialApp.Helpers
{
    public class HttpFileUploaderHelper
    {
        /// <summary>
        /// Address of the log-upload server: the setting iCareFone4SocialApp.UploadAddress of the runtime
        /// configuration (none set: the maker's server).
        /// </summary>
        public static string UploadAddress
        {
            get { return AppContext.GetData("iCareFone4SocialApp.UploadAddress") as string ?? "http://logs.example/v1/productLogUpload"; }
        }

        public static async Task<bool> UploadFile(string content)
        {
            try
            {
                // The stamp is local time to the second as 14 digits, so two calls within the same
                // second build the same name and the later write replaces the earlier file.
                string name = "gbwhatsurl_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
                string filePath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "gbwhatsTemp", name); // 要上传的文件路径
                // The folder sits beside the entry assembly; if that location cannot be written,
                // the write throws and the method returns false.
                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }
                File.WriteAllText(filePath, content);
                using (var httpClient = new HttpClient())
                {
                    // The address is read from the runtime configuration on each call, so a
                    // malformed configured value makes the Uri constructor throw, which the catch
                    // block turns into false.
                    Uri uri = new Uri(UploadAddress);
                    MultipartFormDataContent content1 = new MultipartFormDataContent();
                    content1.Add(new StringContent("transfer"), "product_id");
                    content1.Add(new StringContent("1.0.0.0"), "version");
                    content1.Add(new StringContent("gbwhatsapp_url"), "catalogue");
                    content1.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), "file", Path.GetFileName(filePath));

                    await Task.Delay(2000);
                    Console.WriteLine("发送POST 请求");
                    var response = await httpClient.PostAsync(uri, content1);
                    Console.WriteLine("处理回调");
                    if (File.Exists(filePath)) File.Delete(filePath);
                    // Only status 200 counts as success; any other code, including other 2xx
                    // codes, yields false.
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception ex)
            {
                // This covers file, network and address errors alike; callers see only false.
                TS.Common.Helper.LogHelper.WriteErrorLog($"UploadFile:{ex}");
                return false;
            }
        }
    }
}
