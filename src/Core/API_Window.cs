/*
 * Brings a WPF window to the front even when another process's window holds focus. If called off
 * the UI thread, the method re-invokes itself through the application dispatcher. It then attaches
 * the foreground window's thread input to this window's thread, restores and activates the window,
 * and detaches. The attach and detach must stay paired around Activate.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Installer.Core
{
    class API_Window
    {
        internal static void SetWindowToForeground(Window window)
        {
            if (Application.Current.Dispatcher.CheckAccess() == false)
            {
                // Invoke blocks until the UI-thread call finishes, so the return below runs only
                // after the window has been brought forward.
                Application.Current.Dispatcher.Invoke(new Action<Window>(SetWindowToForeground), window);
                return;
            }

            // The null check comes after the dispatcher hop, so a null window is carried to the UI
            // thread and dropped there.
            if (window == null) return;

            // 获取当前窗口的唯一标识
            WindowInteropHelper windowHelper = new WindowInteropHelper(window);

            // 获取本次调用线程的唯一标识
            uint thisWindowThreadId = NativeAPI.GetWindowThreadProcessId(windowHelper.Handle, out _);

            // 获取当前活动窗口线程的唯一标识
            uint currentForegroundWindowThreadId = NativeAPI.GetWindowThreadProcessId(NativeAPI.GetForegroundWindow(), out _);

            // 将当前活动窗口线程的输入处理机制附加到本次调用线程上，使得本次调用可以获取当前活动窗口线程的输入焦点
            NativeAPI.AttachThreadInput(currentForegroundWindowThreadId, thisWindowThreadId, true);

            // 当窗口最小化时，修改成正常状态
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            // 显示窗口
            window.Show();

            // 获取输入焦点，前置
            window.Activate();

            // 将线程输入处理机制解除绑定
            NativeAPI.AttachThreadInput(currentForegroundWindowThreadId, thisWindowThreadId, false);

            // Turning Topmost on and straight off again raises the window to the top of the
            // z-order without leaving it pinned above others.
            if (!window.Topmost)
            {
                window.Topmost = true;//置顶
                window.Topmost = false;//取消置顶
            }
        }
    }
}
