using System;

namespace FenlaRo.SDK
{
    /// <summary>
    /// Event argument contain both old and new state
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Old state
        /// </summary>
        public SDKState OldState { get; private set; }
        /// <summary>
        /// New state
        /// </summary>
        public SDKState NewState { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="oldState"></param>
        /// <param name="newState"></param>
        public StateChangedEventArgs(SDKState oldState, SDKState newState)
        {
            // Both states are set once here; the private setters keep them fixed for every handler
            // of the event.
            OldState = oldState;
            NewState = newState;
        }
    }
}
