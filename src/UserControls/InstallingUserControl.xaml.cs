/*
 * Code-behind for this user control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Installer.UserControls
{
    /// <summary>
    /// InstallingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class InstallingUserControl : UserControl
    {
        public InstallingUserControl()
        {
            InitializeComponent();
        }
    }
}
