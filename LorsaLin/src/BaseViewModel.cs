/*
 * Provides a base for view models that raise PropertyChanged through one OnPropertyChanged method.
 * Values reach it through two setters: SetProperty for properties with their own backing field,
 * and SetTempValue/GetTempValue for properties kept in a dictionary keyed by the calling member's
 * name. Both raise the event only when the new value differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LorsaLin.Models;
using LorsaLin.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorsaLin
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Holds the values of dictionary-backed properties, keyed by CallerMemberName, so a
        /// property's getter and setter must resolve to the same name.
        /// </summary>
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        protected void SetTempValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            // A missing key is first seeded with default(T), so setting a new int property to 0
            // stores it but raises no event.
            if (!_properties.ContainsKey(propertyName))
                _properties.Add(propertyName, default(T));

            T currentValue = GetTempValue<T>(propertyName);
            if (!EqualityComparer<T>.Default.Equals(currentValue, value))
            {
                _properties[propertyName] = value;
                OnPropertyChanged(propertyName);
            }
        }

        protected T GetTempValue<T>([CallerMemberName] string propertyName = null)
        {
            if (!_properties.ContainsKey(propertyName))
                return default(T);

            // The cast throws InvalidCastException if the same name was stored with another type.
            return (T)_properties[propertyName];
        }

        /// <summary>
        /// Resolved from DependencyService on every read, not cached.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>();

        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // onChanged runs before listeners are notified; an equal value returns false with
            // neither called.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
