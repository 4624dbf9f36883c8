/*
 * Code-behind that only loads this user control's XAML layout, with no logic of its own.
 */
using System.Windows.Controls;

namespace Installer.UserControls
{
    /// <summary>
    /// InstallEndUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class InstallEndUserControl : UserControl
    {
        public InstallEndUserControl()
        {
            InitializeComponent();
        }
    }
}
