/*
 * Base for view models that raise PropertyChanged. Derived properties call GetTempValue and
 * SetTempValue, which keep values in a per-instance dictionary keyed by the calling member's name,
 * supplied by CallerMemberName.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DalraRel
{

    public class RENVEVIABaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region COMMON
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>
        /// Seeds a missing key with default(T), so a first set to the default raises no event. The
        /// event fires only when the new value differs under EqualityComparer&lt;T&gt;.Default.
        /// </summary>
        protected void SetTempValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (!_properties.ContainsKey(propertyName))
            {
                _properties.Add(propertyName, default(T));
            }

            var oldValue = GetTempValue<T>(propertyName);

            if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(oldValue, value))
            {
                _properties[propertyName] = value;
                OnPropertyChanged(propertyName);
            }
        }
        protected T GetTempValue<T>([CallerMemberName] string propertyName = null)
        {
            if (!_properties.ContainsKey(propertyName)) return default;
            // The cast assumes the stored value was set with the same T; reading a boxed int as
            // long, for example, throws InvalidCastException.
            return (T)_properties[propertyName];
        }
        #endregion COMMON
    }

}
