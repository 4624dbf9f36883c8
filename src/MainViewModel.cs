/*
 * Drives the installer's single window through its states. LoadEnv scans the environment on a
 * worker task and fills in the install path and disk figures. It then moves to the start screen,
 * or straight into installing when GlobalData reports an update. Setting InstallPath stores it
 * globally and recomputes free space, which decides IsCanInstall. StartInstall wires InstallFlow's
 * progress and completion callbacks into bound properties and runs the flow off the UI thread;
 * Cancel and Complete end the run. Many properties are set from worker threads.
 */
using Installer.Core;
using Installer.Data;
using Installer.Flow;
using Installer.MVVM;
using Installer.TipWindows;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Installer
{
    class MainViewModel : BindingBase
    {
        /// <summary>
        /// Set to LoadingEnv by the constructor, to StartInstall by LoadEnv, to Installing by
        /// StartInstall and to InstallComplete by the flow's callback.
        /// </summary>
        InstallStateEnum installState;
        private Window _window;
        public InstallStateEnum InstallState
        {
            get
            {
                return installState;
            }
            set
            {
                this.NotifySet(ref installState, value);
            }
        }

        public bool IsCanInstall { get => isCanInstall; set => this.NotifySet(ref isCanInstall, value); }
        string installPath;
        public string InstallPath
        {
            get
            {
                return installPath;
            }
            set
            {
                this.NotifySet(ref installPath, value);
                // Complete and InstallComplete read the global copy, so it must follow every
                // change of this property.
                GlobalData.InstallPath = value;
                // Every path change, whether from the folder dialog or from LoadEnv, refreshes the
                // free-space text, its colour and IsCanInstall.
                CalcDiskSize();
            }
        }

        string diskSize;
        public string DiskSize { get => diskSize; set => this.NotifySet(ref diskSize, value); }

        SolidColorBrush colorDisk;

        public SolidColorBrush ColorDisk
        {
            get { return colorDisk; }
            set
            {
                this.NotifySet(ref colorDisk, value);

            }
        }

        string needDiskSize;
        public string NeedDiskSize
        {
            get { return needDiskSize; }
            set
            {
                this.NotifySet(ref needDiskSize, value);
            }
        }

        ICommand startInstallCommand;
        /// <summary>
        /// Each command is built on first read and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand StartInstallCommand => startInstallCommand ?? (startInstallCommand = new RelayCommand(StartInstall));



        ICommand selectPathCommand;
        public ICommand SelectPathCommand => selectPathCommand ?? (selectPathCommand = new RelayCommand(SelectPath));


        ICommand cancelCmd;
        public ICommand CancelCmd => cancelCmd ?? (cancelCmd = new RelayCommand(Cancel));


        ICommand completeCmd;
        public ICommand CompleteCmd => completeCmd ?? (completeCmd = new RelayCommand(Complete));

        string progressActionText;
        public string ProgressActionText { get => progressActionText; set => this.NotifySet(ref progressActionText, value); }

        int progressValue;
        public int ProgressValue { get => progressValue; set => this.NotifySet(ref progressValue, value); }
        public string LoadingEnvProgressDesc { get => loadingEnvProgressDesc; set => this.NotifySet(ref loadingEnvProgressDesc, value); }

        /// <summary>
        /// Starts true; the disk check sets it by the chosen drive's room, and the
        /// already-installed case sets it to false.
        /// </summary>
        bool isCanInstall = true;
        string loadingEnvProgressDesc = "正在检测系统环境...";

        internal MainViewModel(Window window)
        {
            this._window = window;
            InstallState = InstallStateEnum.LoadingEnv;
        }

        /// <summary>
        /// Called by InstallFlow on whatever thread runs the flow; it only sets bound properties.
        /// </summary>
        private void InstallProgress(string msg, int percent)
        {
            this.ProgressValue = percent;
            this.ProgressActionText = msg;
        }

        private void InstallComplete()
        {
            InstallState = InstallStateEnum.InstallComplete;
            NativeAPI.NotifyItemChanged(GlobalData.InstallPath);
        }

        private void StartInstall()
        {
            // Removing before adding keeps this handler subscribed once, even if StartInstall runs
            // again, for example from the update case and then from the button.
            InstallFlow.InstallProgressAction -= InstallProgress;
            InstallFlow.InstallProgressAction += InstallProgress;
            InstallFlow.InstallCompleteAction -= InstallComplete;
            InstallFlow.InstallCompleteAction += InstallComplete;
            // The flow runs on the thread pool so the window stays responsive. InstallState
            // changes right away, without waiting for the flow.
            Task.Run(() =>
            {
                InstallFlow.Start();
            });
            InstallState = InstallStateEnum.Installing;
        }

        private void SelectPath()
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = InstallPath;
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Assigning here already stores the path and recomputes disk space; the append
                // below triggers a second recompute.
                InstallPath = folderBrowserDialog.SelectedPath;
                // Unless the chosen path already ends with the fixed folder name, that name is
                // appended; for example, D:\Apps becomes D:\Apps with the folder added.
                if (!InstallPath.EndsWith("PumpkinWindows"))
                {
                    InstallPath += @"\PumpkinWindows";
                }
                if (!Directory.Exists(InstallPath))
                {
                    Directory.CreateDirectory(InstallPath);
                }
                // A non-empty folder only gets a warning; IsCanInstall is not changed.
                if (!NativeAPI.CheckDirectoryEmpty(InstallPath))
                {
                    MessageBox.Show("当前文件夹不为空!");
                }

            }


        }
        /// <summary>
        /// 点击取消按钮
        /// </summary>
        private void Cancel()
        {
            var tipWindow = new TipWindow();
            tipWindow.Owner = _window;
            var ret = tipWindow.ShowDialog();
            // True only from the tip window's confirm button; closing it any other way counts as
            // declined.
            if (ret == true)
            {
                // While installing, the flow is asked to cancel on a worker thread and the app is
                // not shut down here. In every other state the app simply exits.
                if (InstallState == InstallStateEnum.Installing)
                {
                    Task.Run(() =>
                    {
                        InstallFlow.CancelInstall();
                    });
                }
                else
                {
                    App.Shutdown();
                }
            }
        }
        /// <summary>
        /// 完成按钮
        /// </summary>
        private void Complete()
        {
            // Starts the installed program from the global path, then closes the installer.
            System.Diagnostics.Process.Start(Path.Combine(GlobalData.InstallPath, Constants.StartExe));
            App.Shutdown();

        }

        private void CalcDiskSize()
        {
            // InstallSize is shown and compared as megabytes. At or above 1 GB free the text shows
            // GB on grey; below that, free MB above InstallSize is yellow, otherwise red and
            // installing is disabled until a drive with room is chosen.
            NeedDiskSize = GlobalData.InstallSize.ToString() + "M";
            var driveRoot = Path.GetPathRoot(InstallPath);
            var freeSpace = Utils.GetDiskFreeSpace(driveRoot);
            // The division treats freeSpace as bytes. For example, 536870912 gives 0.5 GB, shown
            // as 512.00M, which is yellow if InstallSize is under 512.
            double gbSize = freeSpace / (1024 * 1024 * 1024D);
            // Brushes and bound values are set on the dispatcher because this also runs from
            // LoadEnv's worker task. Invoke makes that caller wait until they are applied.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                // Reset first, so a drive with room re-enables installing after a too-small drive
                // disabled it.
                IsCanInstall = true;
                if (gbSize >= 1)
                {
                    ColorDisk = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EFEFEF"));
                    // The first character of the path is shown as the drive letter.
                    DiskSize = InstallPath.Substring(0, 1).ToUpper() + "盘可用空间：" + gbSize.ToString("f2") + "G";
                }
                else
                {
                    // The test is strict, so free megabytes exactly equal to InstallSize fall to
                    // the red, disabled case.
                    if (gbSize * 1024 > GlobalData.InstallSize)
                    {
                        ColorDisk = Brushes.Yellow;
                        DiskSize = InstallPath.Substring(0, 1).ToUpper() + "盘可用空间：" + (gbSize * 1024).ToString("f2") + "M(尽量选择剩余空间1G以上的盘符)";
                    }
                    else
                    {
                        ColorDisk = Brushes.Red;
                        DiskSize = InstallPath.Substring(0, 1).ToUpper() + "盘可用空间：" + (gbSize * 1024).ToString("f2") + "M(磁盘空间不足)";
                        IsCanInstall = false;
                    }
                }
            });
        }
        /// <summary>
        /// Everything runs inside a background task, so this returns at once. The two 500 ms delays
        /// pace the loading text.
        /// </summary>
        internal void LoadEnv()
        {
            Task.Run(async () =>
            {
                try
                {
                    LoadingEnvProgressDesc = "正在获取已有版本...20%";
                    await Task.Delay(500);
                    Register.GetRegedit();
                    // After GetRegedit, GlobalData.InstallPath is reused only if that directory
                    // exists. Otherwise the system drive's root plus the fixed folder name is
                    // used, for example C:\ with the folder appended.
                    if (Directory.Exists(GlobalData.InstallPath))
                    {
                        InstallPath = GlobalData.InstallPath;
                    }
                    else
                    {
                        InstallPath = Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), "PumpkinWindows");
                    }
                    LoadingEnvProgressDesc = "正在获取安装参数...50%";
                    // Runs before the disk text is refreshed and before the switch below reads
                    // GlobalData.AppState.
                    CheckFlow.Start();
                    LoadingEnvProgressDesc = "正在计算包大小...80%";
                    CalcDiskSize();
                    await Task.Delay(500);
                    LoadingEnvProgressDesc = "完成加载...100%";
                    // Set before the switch, so the installed and update cases also pass through
                    // the start screen.
                    InstallState = InstallStateEnum.StartInstall;

                    switch (GlobalData.AppState)
                    {
                        case APPStateEnum.FirstInstall:
                            break;
                        case APPStateEnum.HasInstall:
                            // Already installed: installing is disabled and the app exits once the
                            // message is closed.
                            MessageBox.Show("当前已是最新版本, 无需安装!", "温馨提示", MessageBoxButton.OK, MessageBoxImage.Information);
                            IsCanInstall = false;
                            App.Shutdown();
                            break;
                        case APPStateEnum.NeedUpdate:
                            // An update skips the start screen and installs at once; StartInstall
                            // is called here from the worker task.
                            StartInstall();
                            break;
                    }



                }
                catch (Exception ex)
                {
                    App.Log("LoadEnvError:" + ex.Message + ex.StackTrace);
                    // After any failure the start screen still appears, with whatever path and
                    // disk values were set before the error.
                    InstallState = InstallStateEnum.StartInstall;
                }

            });
        }
    }


}
