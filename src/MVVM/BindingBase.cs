using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Installer.MVVM
{
    /// <summary>
    /// Base of the view models: NotifySet stores the value and tells the bindings of the calling
    /// property.
    /// </summary>
    class BindingBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifySet<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
