/*
 * Base for bound view models: SetProperty stores a new value and raises PropertyChanged with the
 * calling property's name, which CallerMemberName fills in.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QuadaVan.Revit.WPFStyles.Base
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged when a property gets a new value.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Values that the type's default comparer counts as equal leave storage untouched,
            // raise nothing and return false.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing happens.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
