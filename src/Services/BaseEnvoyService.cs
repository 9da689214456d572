using System.ComponentModel;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Base class for services that reside in their own envoy and need INotifyPropertyChanged events.
    /// </summary>
    public class BaseEnvoyService : NationalInstruments.SourceModel.Envoys.EnvoyService, INotifyPropertyChanged
    {
        /// <inheritdoc cref="INotifyPropertyChanged.PropertyChanged"/>				
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies listeners that the given property has changed.
        /// </summary>
        /// <param name="propertyName">The property that has changed</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied once by the null-conditional, so a concurrent unsubscribe
            // cannot cause a null call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
