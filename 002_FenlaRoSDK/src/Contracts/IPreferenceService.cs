/*
 * Stores user settings as typed properties and as generic values under a key.
 */
using System;
using System.Runtime.CompilerServices;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// Preference service.
    /// </summary>
    public interface IPreferenceService : IService
    {
        string AuthenticationToken { get; set; }
        string Username { get; set; }
        string EMail { get; set; }

        bool WelcomeScreenDisplayed { get; set; }
        bool TestEnvironmentActivated { get; set; }

        /// <summary>
        /// Through CallerMemberName, the key defaults to the calling member's name, so a property
        /// accessor stores the value under its own name.
        /// </summary>
        void SetObjectForKey<TValueType>(TValueType value, [CallerMemberName] string key = null);
        TValueType GetObjectForKey<TValueType>(Func<TValueType> defaultValueFunc, [CallerMemberName] string key = null);
    }
}
