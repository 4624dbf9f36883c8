/*
 * Code-behind with no logic; the constructor just loads the XAML.
 */
using System.Windows.Controls;

namespace Installer.UserControls
{
	/// <summary>
	/// LoadingEnvUserControl.xaml 的交互逻辑
	/// </summary>
	public partial class LoadingEnvUserControl : UserControl
	{
		public LoadingEnvUserControl()
		{
			this.InitializeComponent();
		}
	}
}
