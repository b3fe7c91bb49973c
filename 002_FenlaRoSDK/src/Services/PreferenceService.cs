/*
 * Stores typed preferences as JSON strings in a repository, one PreferenceModel per key. The key
 * is the name of the calling property, captured through CallerMemberName. Each getter reads
 * through GetObjectForKey, which writes its default back when the key is missing or the stored
 * JSON is unreadable, so the first read also creates the record. Setters insert or update,
 * depending on whether a record with that key exists.
 */
using System;
using System.Runtime.CompilerServices;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json;

namespace FenlaRo.SDK.Services
{
    public class PreferenceService : IPreferenceService
    {
        #region variables

        private IRepository<PreferenceModel> _preferenceModelRepository;

        #endregion

        #region constructor

        public PreferenceService(IRepository<PreferenceModel> preferenceModelRepository)
        {
            _preferenceModelRepository = preferenceModelRepository;
        }

        #endregion

        #region IPreferenceService implementation

        public string AuthenticationToken
        {
            // The key here is "AuthenticationToken", and the lambda builds the default only when
            // no usable value is stored.
            get { return GetObjectForKey(() => string.Empty); }
            set { SetObjectForKey(value); }
        }

        public string Username 
        {
            get { return GetObjectForKey(() => string.Empty); }
            set { SetObjectForKey(value); }
        }

        public string EMail 
        {
            get { return GetObjectForKey(() => string.Empty); }
            set { SetObjectForKey(value); }
        }

        public bool WelcomeScreenDisplayed
        {
            get { return GetObjectForKey(() => false); }
            set { SetObjectForKey(value); }
        }

        public bool TestEnvironmentActivated
        {
            get{ return GetObjectForKey (() => false); }
            set{ SetObjectForKey (value); }
        }

        /// <summary>
        /// Called from a method rather than a property without a name argument, the key becomes
        /// that method's name.
        /// </summary>
        public void SetObjectForKey<T>(T value, [CallerMemberName] string propertyName = null)
        {
            var valueAsJson = JsonConvert.SerializeObject (value);

            var foundPreferenceModel = _preferenceModelRepository.GetItemById (propertyName);

            if (foundPreferenceModel == null) 
            {
                foundPreferenceModel = new PreferenceModel
                {
                    Id = propertyName,
                    ValueAsJSON = valueAsJson
                };

                _preferenceModelRepository.Insert(foundPreferenceModel);
            } 
            else 
            {
                foundPreferenceModel.ValueAsJSON = valueAsJson;
                _preferenceModelRepository.Update (foundPreferenceModel);
            }
        }

        public TValueType GetObjectForKey<TValueType>(Func<TValueType> defaultValueFunc = null, [CallerMemberName] string propertyName = null)
        {
            var foundPreferenceModel = _preferenceModelRepository.GetItemById(propertyName);

            if (null == foundPreferenceModel)
            {
                // A null func falls back to default(TValueType), for example null for string or
                // false for bool.
                var defaultValue = defaultValueFunc != null ? defaultValueFunc() : default(TValueType);
                // The default is persisted so that later reads find a record.
                SetObjectForKey(defaultValue, propertyName);
                return defaultValue;
            }

            // Only JsonReaderException is handled below, and any other exception from
            // deserialization reaches the caller.
            try {
                return JsonConvert.DeserializeObject<TValueType>(foundPreferenceModel.ValueAsJSON);
            } catch (JsonReaderException) {
                var defaultValue = defaultValueFunc != null ? defaultValueFunc () : default(TValueType);

                // Overwriting the unreadable JSON means the next read succeeds without taking this
                // path again.
                SetObjectForKey (defaultValue, propertyName);

                return defaultValue;
            }
        }

        #endregion
    }
}
