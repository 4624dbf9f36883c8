/*
 * Runs the installer as a single instance. Startup routes three unhandled-exception sources into
 * one logging path and takes a named mutex. It refuses to run while either of two named processes
 * is up, and only then shows the main window. Failures and the static helpers write to a
 * time-stamped file in the temp folder through Log, which serialises writers with a lock. Shutdown
 * may be called from any thread: it marshals onto the dispatcher, and if that fails it ends the
 * process. OnExit removes the hooks and releases the mutex only when this instance took it.
 */
using Installer.Core;
using Installer.Flow;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Installer
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Held for the process lifetime so a second launch finds the name taken; set to null when
        /// another instance owns it.
        /// </summary>
        Mutex _procInstanceMutex;
        protected override void OnStartup(StartupEventArgs e)
        {
            Log("****** Satrtup ******");

            base.OnStartup(e);

            //捕获未处理异常
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;// 这种异常捕获 非UI线程处理
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // 判断进程是否已经启动
            bool ret;
            // With initiallyOwned true, ret reports whether this call created the mutex. False
            // means another instance already holds the name, so this one quits before any window
            // exists.
            _procInstanceMutex = new Mutex(true, "Pumpkininstaller_Mutex", out ret);
            if (!ret)
            {
                // Not owned here, so OnExit must not release it.
                _procInstanceMutex = null;
                Shutdown();
                return;
            }
            // Runs after the mutex check, so a second installer never reaches these dialogs.
            // Either process name being found blocks startup with the same message.
            if(Process.GetProcessesByName("PumpkinWindows").Length > 0)
            {
                MessageBox.Show("请退出正在运行的“南瓜电影”程序");
                Shutdown();
                return;
            }
            if(Process.GetProcessesByName("PumpkinPlayer").Length > 0)
            {
                MessageBox.Show("请退出正在运行的“南瓜电影”程序");
                Shutdown();
                return;
            }

            // Created only after every check passes; its Loaded handler starts the environment
            // scan.
            this.MainWindow = new MainWindow();
            this.MainWindow.Show();
            API_Window.SetWindowToForeground(this.MainWindow);

            Log("****** Satrtup end ******");
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            // Removed after base.OnExit, so exceptions thrown while the base class raises Exit are
            // still logged.
            this.DispatcherUnhandledException -= App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;
            // Null-conditional because the field is null when this instance did not get the mutex.
            _procInstanceMutex?.ReleaseMutex();
            Log("****** OnExit ******");
        }


        private  void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking it handled keeps the dispatcher running, so a UI-thread exception is logged
            // and the app carries on instead of closing.
            e.Handled = true;

            this.OnException(e.Exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; the as cast then passes null, which the
            // log text tolerates through the null-conditional reads.
            this.OnException(e.ExceptionObject as Exception);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // 标识异常已经被观察过，阻止.Net终止进程
            e.SetObserved();
            // GetBaseException unwraps the AggregateException down to its innermost cause before
            // logging.
            this.OnException(e.Exception.GetBaseException());
        }

        private void OnException(Exception ex)
        {
            // 记录异常，以及堆栈信息
            RecordUnhandledException(ex);
        }

        private void RecordUnhandledException(Exception ex)
        {
            Log($"RecordUnhandledException 异常:{ex} }}\n{ex?.Message}\n{ex?.StackTrace}");
        }

        /// <summary>
        /// Shared by every thread that calls Log, so appends to the one file never overlap within
        /// this process.
        /// </summary>
        static readonly object _logLock = new object();

        /// <summary>
        /// Appends the line, with the time, to the log file in the temp folder; callable from any
        /// thread, and never throws.
        /// </summary>
        internal static void Log(string log)
        {
            try
            {
                lock (_logLock)
                {
                    File.AppendAllText(Path.Combine(Path.GetTempPath(), "Installer.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {log}{Environment.NewLine}");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The message box runs on the calling thread; Shutdown then handles the thread switch
        /// itself.
        /// </summary>
        internal static void UnhandledError(string message)
        {
            MessageBox.Show("未知错误:" + message + "\n**请联系客服**");
            Shutdown();
        }

        internal static void Shutdown()
        {
            try
            {
                // CheckAccess is true on the UI thread, where Shutdown can be called directly.
                // Other threads Invoke onto the dispatcher, which blocks until it has run.
                if (Application.Current.CheckAccess())
                {
                    Current.Shutdown();
                }
                else
                {
                    Application.Current?.Dispatcher.Invoke(Current.Shutdown);
                }
            }
            catch (Exception ex)
            {
                Log("Shutdown Failed:" + ex.Message);
                // Last resort when the dispatcher path throws: the process ends at once with code
                // 0.
                Environment.Exit(0);
            }
        }
    }
}
