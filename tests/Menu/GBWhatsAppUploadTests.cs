/*
 * Checks that the upload helper posts a download address to the log-upload endpoint and turns the
 * server's answer into true or false. The test points the process-wide upload address at a
 * loopback listener. It answers the first post with the default status and the second with 500,
 * reading the first request's body before replying.
 */
using System.IO;
using System.Threading.Tasks;
using iCareFone4SocialApp.Helpers;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The GBWhatsApp download address goes to the log-upload server as a text file; here the
    /// server is a listener on this machine.
    /// </summary>
    [Collection("Menu")]
    public class GBWhatsAppUploadTests
    {
        [Fact]
        public async Task UploadFile_PostsTheAddressAndReportsTheServersAnswer()
        {
            using (var listener = Loopback.Listen(out string address))
            {
                // The endpoint path is appended to the listener's base address, so that address
                // has to end with a slash for the path assertion below to hold.
                System.AppContext.SetData("iCareFone4SocialApp.UploadAddress", address + "v1/productLogUpload");

                var upload = HttpFileUploaderHelper.UploadFile("https://gb.example/app.apk");
                // The upload is started first and awaited only after the request has been
                // answered. The 30-second WaitAsync keeps a missing post from hanging the test.
                var context = await listener.GetContextAsync().WaitAsync(System.TimeSpan.FromSeconds(30));
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Closing without setting a status sends 200, which the upload must report as
                // true.
                context.Response.Close();

                Assert.True(await upload);
                Assert.Equal("/v1/productLogUpload", context.Request.Url.AbsolutePath);
                Assert.Contains("gbwhatsapp_url", body);
                Assert.Contains("https://gb.example/app.apk", body);

                upload = HttpFileUploaderHelper.UploadFile("https://gb.example/other.apk");
                context = await listener.GetContextAsync();
                // A 500 answer must make the second upload report false.
                context.Response.StatusCode = 500;
                context.Response.Close();
                Assert.False(await upload);
            }
        }
    }
}
