/*
 * Confirmation dialog: each button sets DialogResult to true or false and closes the window, so
 * ShowDialog's return tells the caller which one was chosen.
 */
using System.Windows;

namespace Installer.TipWindows
{
    /// <summary>
    /// TipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TipWindow : Window
    {
        internal TipWindow()
        {
            InitializeComponent();
        }
        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
