/*
 * Code-behind for this control; it does nothing beyond loading its XAML.
 */
using System.Windows.Controls;

namespace Installer.UserControls
{
	/// <summary>
	/// StartInstallUserControl.xaml 的交互逻辑
	/// </summary>
	public partial class StartInstallUserControl : UserControl
	{
		public StartInstallUserControl()
		{
			this.InitializeComponent();
		}
	}
}
