/*
 * Hosts the installer UI. It binds a MainViewModel that gets this window as the owner for its
 * dialogs, starts the environment scan once loaded, and drags the window on any left-button press.
 */
using Installer.Core;
using Installer.MVVM;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace Installer
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        MainViewModel _mainViewModel;
        public MainWindow()
        {
            InitializeComponent();
            this.DataContext = _mainViewModel = new MainViewModel(this);
            Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _mainViewModel.LoadEnv();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();//按住窗口 移动位置
            }
        }
    }
}
