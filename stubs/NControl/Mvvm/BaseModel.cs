// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): the property store.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace NControl.Mvvm
{
    /// <summary>
    /// Model with a property store: properties keep their values through GetValue/SetValue, a change raises
    /// PropertyChanged for the property and for every property that [DependsOn] it (transitively); a dependent
    /// command gets its CanExecute re-evaluated.
    /// </summary>
    public abstract class BaseModel : INotifyPropertyChanged
    {
        /// <summary>
        /// How a view model's view was shown, and so how it is dismissed. Nested here, in the base of the view
        /// models, so that inside a view model PresentationMode.Modal means this enum even where Xamarin.Forms
        /// (which has its own PresentationMode) is imported.
        /// </summary>
        public enum PresentationMode
        {
            Default,
            Modal,
        }

        // type -> source property -> properties that depend on it
        static readonly ConcurrentDictionary<Type, Dictionary<string, List<PropertyInfo>>> _dependencies =
            new ConcurrentDictionary<Type, Dictionary<string, List<PropertyInfo>>>();

        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns the stored value; a property never set gets the value of <paramref name="defaultValue"/>
        /// (stored, so a created collection stays the same instance) or default(T).
        /// </summary>
        protected T GetValue<T>(Func<T> defaultValue = null, [CallerMemberName] string propertyName = null)
        {
            if (propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));

            lock (_values)
            {
                if (_values.TryGetValue(propertyName, out var value))
                    return (T)value;

                if (defaultValue == null)
                    return default(T);

                var created = defaultValue();
                _values[propertyName] = created;
                return created;
            }
        }

        protected T GetValue<T>(string propertyName)
        {
            return GetValue<T>(null, propertyName);
        }

        /// <summary>
        /// Stores the value; when it differs from the stored one, raises the change for the property and its
        /// dependents.
        /// </summary>
        protected void SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));

            lock (_values)
            {
                if (_values.TryGetValue(propertyName, out var old) && EqualityComparer<T>.Default.Equals((T)old, value))
                    return;

                _values[propertyName] = value;
            }

            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Raises the change of the property, then of each property that depends on it.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName, new HashSet<string>());
        }

        void RaisePropertyChanged(string propertyName, HashSet<string> raised)
        {
            if (!raised.Add(propertyName))
                return;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            if (!Dependencies(GetType()).TryGetValue(propertyName, out var dependents))
                return;

            foreach (var dependent in dependents)
            {
                if (typeof(System.Windows.Input.ICommand).IsAssignableFrom(dependent.PropertyType))
                {
                    switch (dependent.GetValue(this))
                    {
                        case AsyncCommandBase asyncCommand: asyncCommand.ChangeCanExecute(); break;
                        case Command command: command.ChangeCanExecute(); break;
                    }
                }

                RaisePropertyChanged(dependent.Name, raised);
            }
        }

        static Dictionary<string, List<PropertyInfo>> Dependencies(Type type)
        {
            return _dependencies.GetOrAdd(type, t =>
            {
                var map = new Dictionary<string, List<PropertyInfo>>();
                var properties = t.GetRuntimeProperties()
                    .Where(p => p.GetIndexParameters().Length == 0)
                    .GroupBy(p => p.Name)
                    .Select(g => g.First()); // the most derived declaration comes first

                foreach (var property in properties)
                {
                    foreach (var attribute in property.GetCustomAttributes<DependsOnAttribute>(true))
                    {
                        foreach (var source in attribute.SourceProperties)
                        {
                            if (!map.TryGetValue(source, out var list))
                                map[source] = list = new List<PropertyInfo>();
                            list.Add(property);
                        }
                    }
                }
                return map;
            });
        }
    }
}
