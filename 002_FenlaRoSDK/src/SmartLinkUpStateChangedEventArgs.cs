using System;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK
{
    /// <summary>
    /// Event args for SmartLinkUp client state changed
    /// </summary>
    public class SmartLinkUpStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Current state of <see cref="SmartLinkUpState"/>
        /// </summary>
        public SmartLinkUpState State { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="state"></param>
        public SmartLinkUpStateChangedEventArgs(SmartLinkUpState state)
        {
            // The state is fixed when the event is raised; the private setter stops handlers from
            // changing it.
            State = state;
        }
    }
}
