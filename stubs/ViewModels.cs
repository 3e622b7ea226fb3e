// Stands in for the host application's SDK: its view-model base, command and shared view models.
using System;
using System.Windows.Controls;
using System.Windows.Input;

using Maps.Plugins.Interfaces;

namespace Maps.Plugins.ViewModels
{
    public class ViewModelBase : IDisposable
    {
        public void Dispose()
        {
            OnDispose(true);
        }

        protected virtual void OnDispose(bool disposing)
        {
        }
    }

    public interface IMapsCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }

    public class MapsCommand : IMapsCommand
    {
        private readonly Action<object> execute;
        private readonly Func<bool> canExecute;

        /// <summary>
        /// The name and the flag are the host's; this stand-in needs neither.
        /// </summary>
        public MapsCommand(Action<object> execute, Func<bool> canExecute, string name, bool flag)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute();

        public void Execute(object parameter) => execute(parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The host's annotation editor; this stand-in only keeps the layer it is given.
    /// </summary>
    public class AnnotationViewModel : ViewModelBase
    {
        public AnnotationViewModel(IServiceLocator serviceLocator, IMicroscopeManager microscopeManager)
        {
        }

        public object CurrentLayer { get; set; }

        public void OnLostFocus()
        {
        }
    }

    /// <summary>
    /// The host's tile-set editor; this stand-in only keeps the layer it is given.
    /// </summary>
    public class TileSetEditViewModel : ViewModelBase
    {
        public TileSetEditViewModel(IServiceLocator serviceLocator, IMicroscopeManager microscopeManager, ITileLayer tileLayer)
        {
            TileLayer = tileLayer;
        }

        public ITileLayer TileLayer { get; }
    }
}

namespace Maps.Plugins.Views
{
    public class UserControlBase : UserControl
    {
    }
}
