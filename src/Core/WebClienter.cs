/*
 * Wraps one shared WebClient, set up once in the static constructor, for fetching update info as
 * JSON and for downloading files. Because the client is shared, DownloadAsync and CancelDownload
 * act on the same instance, and a cancel affects whichever download is running on it.
 */
using Installer.Model;
using System;
using System.Net;
using System.Threading.Tasks;

namespace Installer.Core
{
    internal class WebClienter
    {
        private static readonly WebClient _webClient; // 静态 WebClient 实例
        static WebClienter()
        {
            // Adds TLS 1.1 and 1.2 and removes SSL 3 from the process-wide protocol setting. This
            // affects every connection made through ServicePointManager, not only this client.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12; // Tls Support

            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;

            _webClient = new WebClient
            {
                Credentials = new DefaultCredentials(),
                UseDefaultCredentials = false,
                Encoding = System.Text.Encoding.UTF8
            };
        }
        internal static JSData_Respond_NewApp GetNewAppInfo(string url)
        {
            try
            {
                // Any failure, whether from the network or from JSON parsing, is logged and
                // becomes a null return, so callers must check for null.
                return Utils.JsonToObject<JSData_Respond_NewApp>(_webClient.DownloadString(new Uri(url)));
            }
            catch (Exception e)
            {
                App.Log("GetNewAppInfo 获取new app 信息失败" + e.Message);
            }
            return null;
        }
        internal static async Task DownloadAsync(string url, string filePath, System.Net.DownloadProgressChangedEventHandler func)
        {
            string tempFile = filePath + ".tmp";
            try
            {
                if (!System.IO.File.Exists(filePath))
                {
                    // Removing the handler before adding it keeps only one subscription of the
                    // same handler across repeated calls.
                    _webClient.DownloadProgressChanged -= func;
                    _webClient.DownloadProgressChanged += func;
                    // Downloads to filePath.tmp and renames only on completion, so an existing
                    // filePath means a finished download and is skipped.
                    await _webClient.DownloadFileTaskAsync(url, tempFile);
                    // 下载完成后重命名文件
                    System.IO.File.Move(tempFile, filePath);
                    await Task.Delay(500);
                }
                App.Log("path: " + filePath + " \n  url:" +url);
            }
            catch (Exception ex)
            {
                App.Log("DownloadAsync下载失败:" + ex.Message + " \n  url:" + url);
                throw;
            }
            finally
            {
                // After a successful move the temp file is gone, so this only removes partial
                // files left by failed or cancelled downloads.
                if (System.IO.File.Exists(tempFile))
                {
                    try
                    {
                        System.IO.File.Delete(tempFile); // 清理临时文件
                    }
                    catch { }
                }
            }
        }
        internal static void CancelDownload()
        {
            try
            {
                // 取消当前下载操作
                _webClient?.CancelAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine("取消下载失败:" + ex.Message);
            }
        }
    }
}
