/*
 * Performs the installation as a fixed sequence of steps, reporting each one through
 * InstallProgressAction as a message and a percentage. The install folder is cleared (Configs
 * folders kept) or created. Then the registry entry is written, optional runtimes are downloaded
 * and run, and the package is downloaded, unzipped and given shortcuts. Any uncaught failure
 * reports -1 and runs CancelInstall, which undoes files, registry and shortcuts, then shuts the
 * application down.
 */
using Installer.Core;
using Installer.Data;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Installer.Flow
{
    internal class InstallFlow
    {
        /// <summary>
        /// Receives a status text and a percent from 0 to 100. A value of -1 marks failure.
        /// </summary>
        internal static Action<string, int> InstallProgressAction;
        internal static Action InstallCompleteAction;
        /// <summary>
        /// Because this is async void, callers cannot await it or observe its exceptions.
        /// Everything is therefore caught inside and routed to CancelInstall.
        /// </summary>
        internal static async void Start()
        {
            try
            {
                InstallProgressAction?.Invoke("检查本地环境...", 3);
                await Task.Delay(500);

                if (Directory.Exists(GlobalData.InstallPath))
                {
                    foreach (var item in Directory.GetDirectories(GlobalData.InstallPath))
                    {
                        // The item is a full path, so the check tests the whole path text for
                        // "Configs", not just the folder name.
                        if (item.Contains("Configs") == false)
                        {
                            try
                            {
                                // Folders or files that cannot be deleted are ignored, so a locked
                                // leftover does not stop the install.
                                Directory.Delete(item, true);
                            }
                            catch
                            {

                            }
                        }
                    }
                    foreach (var item in Directory.GetFiles(GlobalData.InstallPath))
                    {
                        try
                        {
                            File.Delete(item);
                        }
                        catch
                        {

                        }
                    }
                }
                else
                {
                    Directory.CreateDirectory(GlobalData.InstallPath);
                }

                InstallProgressAction?.Invoke("写入注册表...", 5);
                // The registry entry is written before any download, so a later failure reaches
                // CancelInstall, which deletes it again.
                Register.AddRegedit(GlobalData.InstallPath, GlobalData.InstallVersion, GlobalData.InstallSize);
                await Task.Delay(500);

                if (string.IsNullOrWhiteSpace(GlobalData.Net6Url) == false)
                {
                    var filepath = Path.GetTempPath() + Constants.Net6RuntimeExe;
                    try
                    {
                        InstallProgressAction?.Invoke("下载安装.net6 运行时...", 10);
                        await WebClienter.DownloadAsync(GlobalData.Net6Url, filepath, (sender, e) =>
                        {
                            // Integer division maps 0–100% of this download onto 10–30. For
                            // example, 47% gives 47 / 5 = 9, plus 10, for 19.
                            InstallProgressAction?.Invoke("下载安装.net6 运行时...", (e.ProgressPercentage / 5) + 10);
                        });
                        await Task.Delay(500);
                        if (File.Exists(filepath))
                        {
                            // The installer is launched through the shell with the runas verb and
                            // blocks until it exits. A failure is only logged, so installation
                            // continues without this runtime.
                            Process.Start(new ProcessStartInfo()
                            {
                                FileName = filepath,
                                Arguments = " /passive /quiet /norestart  /silent /install",
                                UseShellExecute = true,
                                Verb = "runas"
                            }).WaitForExit();
                        }
                    }
                    catch (Exception ex)
                    {
                        App.Log("安装Runtime 失败: " + ex.Message);
                    }
                    finally
                    {
                        try
                        {
                            // Runs whether the download or the installer succeeded, so no
                            // installer is left in the temp folder.
                            File.Delete(filepath);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(GlobalData.Net8Url) == false)
                {
                    var filepath = Path.GetTempPath() + Constants.Net8RuntimeExe;
                    try
                    {
                        InstallProgressAction?.Invoke("下载安装.net8 运行时...", 30);
                        await WebClienter.DownloadAsync(GlobalData.Net8Url, filepath, (sender, e) =>
                        {
                            // Same mapping as for .NET 6, shifted to the 30–50 band.
                            InstallProgressAction?.Invoke("下载安装.net8 运行时...", (e.ProgressPercentage / 5) + 30);
                        });
                        await Task.Delay(500);
                        if (File.Exists(filepath))
                        {
                            Process.Start(new ProcessStartInfo()
                            {
                                FileName = filepath,
                                Arguments = " /passive /quiet /norestart  /silent /install",
                                UseShellExecute = true,
                                Verb = "runas"
                            }).WaitForExit();
                        }
                    }
                    catch (Exception ex)
                    {
                        App.Log("安装Runtime 失败: " + ex.Message);
                    }
                    finally
                    {
                        try
                        {
                            File.Delete(filepath);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                if (string.IsNullOrEmpty(GlobalData.Webview2Url) == false)
                {
                    var filepath = Path.GetTempPath() + Constants.Webview2RuntimeExe;
                    try
                    {
                        InstallProgressAction?.Invoke("下载安装 Webview2Runtime 运行时...", 50);
                        await WebClienter.DownloadAsync(GlobalData.Webview2Url, filepath, (sender, e) =>
                        {
                            // This step reports onto the 50–70 band.
                            InstallProgressAction?.Invoke("开始下载 Webview2Runtime...", (e.ProgressPercentage / 5) + 50);
                        });
                        await Task.Delay(500);
                        if (File.Exists(filepath))
                        {
                            // Unlike the .NET runtime steps, this one starts the installer without
                            // the runas verb or explicit shell-execute settings.
                            Process.Start(filepath, " /silent /install").WaitForExit();
                        }
                    }
                    catch (Exception ex)
                    {
                        App.Log("安装Webview2Runtime 失败: " + ex.Message);
                    }
                    finally
                    {
                        try
                        {
                            File.Delete(filepath);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                // The package download is not wrapped in its own try. A failure here, unlike a
                // runtime failure, goes to the outer catch and cancels the whole install.
                InstallProgressAction?.Invoke("开始下载安装包...", 70);
                string packagePath = Path.Combine(GlobalData.InstallPath, Constants.PackageZip);
                await WebClienter.DownloadAsync(GlobalData.PackageUrl, packagePath, (sender, e) =>
                {
                    // Maps the download onto 70–90; the next step then jumps straight to 95.
                    InstallProgressAction?.Invoke("开始下载安装包...", (e.ProgressPercentage / 5) + 70);
                });

                InstallProgressAction?.Invoke("解压安装包...", 95);
                Unziper.Unzip(packagePath, GlobalData.InstallPath);

                InstallProgressAction?.Invoke("创建桌面快捷方式...", 97);
                Shortcuter.CreateDesktopShortcut(GlobalData.InstallPath);

                await Task.Delay(500);

                InstallProgressAction?.Invoke("创建菜单快捷方式...", 98);
                Shortcuter.CreateMenuShortcut(GlobalData.InstallPath);

                await Task.Delay(500);

                InstallProgressAction?.Invoke("创建卸载快捷方式...", 99);
                Shortcuter.CreateMenuUninstallShortcut(GlobalData.InstallPath);

                await Task.Delay(500);

                InstallProgressAction?.Invoke("安装完成, 即将启动...", 100);
                InstallCompleteAction?.Invoke();
            }
            catch (Exception ex)
            {
                // -1 tells the progress listener that the install failed; the exception message is
                // carried in the text.
                InstallProgressAction?.Invoke("安装失败:" + ex.Message, -1);
                App.Log("InstallFlow Start 安装失败:" + ex.Message);
                // CancelInstall is async void and is not awaited. It ends with App.Shutdown, so
                // nothing after it in this flow matters.
                CancelInstall();
            }
        }
        /// <summary>
        /// Undoes a partial install and always ends by shutting the application down, even when
        /// cleanup throws.
        /// </summary>
        internal static async void CancelInstall()
        {
            try
            {
                // Stops any running download before its target file in the install folder is
                // deleted.
                WebClienter.CancelDownload();

                if (Directory.Exists(GlobalData.InstallPath) == true)
                {
                    // An update keeps the user's Configs folder, as Start does.
                    if (GlobalData.AppState == APPStateEnum.NeedUpdate)
                    {
                        // Here a single failed Delete is not caught per item. It aborts the rest
                        // of the cleanup, including the registry and shortcut removal, and drops
                        // to the outer catch.
                        foreach (var item in Directory.GetDirectories(GlobalData.InstallPath).Where(x => x.Contains("Configs") == false))
                        {
                            Directory.Delete(item, true);
                        }
                        foreach (var item in Directory.GetFiles(GlobalData.InstallPath))
                        {
                            File.Delete(item);
                        }
                    }
                    else
                    {
                        // For a fresh install, the whole folder, Configs included, is removed.
                        Directory.Delete(GlobalData.InstallPath, true);
                    }
                }

                InstallProgressAction?.Invoke("删除注册表...", 10);
                await Task.Delay(500);
                Register.DelRegedit();
                Shortcuter.DelDesktopShortcut();
                Shortcuter.DelMenuShortcut();
                InstallProgressAction?.Invoke("取消安装...", 0);
                await Task.Delay(500);
            }
            catch (Exception ex)
            {
                App.Log("取消安装失败:" + ex.Message);
            }
            finally
            {
                // In finally, so the application exits whether or not cleanup succeeded.
                App.Shutdown();
            }
        }
    }
}
