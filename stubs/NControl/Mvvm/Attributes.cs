// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): DependsOn and OnMessage.
using System;

namespace NControl.Mvvm
{
    /// <summary>
    /// The marked property (or command) changes whenever one of the named properties changes: its change
    /// notification is raised too and, for a command, its CanExecute is re-evaluated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class DependsOnAttribute : Attribute
    {
        public DependsOnAttribute(params string[] sourceProperties)
        {
            SourceProperties = sourceProperties ?? new string[0];
        }

        public string[] SourceProperties { get; }
    }

    /// <summary>
    /// The marked command property of a view model runs (when it can execute) with each message of the given
    /// type published on the message hub.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class OnMessageAttribute : Attribute
    {
        public OnMessageAttribute(Type messageType)
        {
            MessageType = messageType ?? throw new ArgumentNullException(nameof(messageType));
        }

        public Type MessageType { get; }
    }
}
