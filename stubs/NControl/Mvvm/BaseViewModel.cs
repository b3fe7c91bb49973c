// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): the view-model base.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace NControl.Mvvm
{
    /// <summary>
    /// View-model base: property store, cached commands (created once per property name), and the [OnMessage]
    /// command properties subscribed on the app's message hub when the view model is created.
    /// </summary>
    public abstract class BaseViewModel : BaseModel
    {
        readonly Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();
        int _initialized;

        protected BaseViewModel()
        {
            Title = GetType().Name;

            var hub = MvvmApp.Current?.MessageHub;
            if (hub != null)
                SubscribeMessages(hub);
        }

        public string Title
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool IsBusy
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string IsBusyText
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>Set by the presenter when it shows the view model (the enum is BaseModel.PresentationMode).</summary>
        public new PresentationMode PresentationMode { get; set; }

        /// <summary>Dismisses the view model the way it was shown.</summary>
        public virtual ICommand CloseCommand =>
            GetOrCreateCommandAsync(async _ => await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode));

        /// <summary>Called once, after the view model's view has been shown.</summary>
        public virtual Task InitializeAsync()
        {
            return Task.CompletedTask;
        }

        #region Commands

        protected Command GetOrCreateCommand(Action<object> execute, Func<object, bool> canExecute = null,
            [CallerMemberName] string commandName = null)
        {
            return GetOrCreate(commandName, () => canExecute == null ? new Command(execute) : new Command(execute, canExecute));
        }

        protected Command<T> GetOrCreateCommand<T>(Action<T> execute, Func<T, bool> canExecute = null,
            [CallerMemberName] string commandName = null)
        {
            return GetOrCreate(commandName, () => canExecute == null ? new Command<T>(execute) : new Command<T>(execute, canExecute));
        }

        protected AsyncCommandBase GetOrCreateCommandAsync(Func<object, Task> execute, Func<object, bool> canExecute = null,
            [CallerMemberName] string commandName = null)
        {
            return GetOrCreate<AsyncCommandBase>(commandName, () => new AsyncCommand<object>(execute, canExecute));
        }

        protected AsyncCommandBase GetOrCreateCommandAsync<T>(Func<T, Task> execute, Func<T, bool> canExecute = null,
            [CallerMemberName] string commandName = null)
        {
            return GetOrCreate<AsyncCommandBase>(commandName, () => new AsyncCommand<T>(execute, canExecute));
        }

        TCommand GetOrCreate<TCommand>(string commandName, Func<TCommand> create) where TCommand : class, ICommand
        {
            if (string.IsNullOrEmpty(commandName))
                throw new ArgumentException("A command needs a name.", nameof(commandName));

            lock (_commands)
            {
                if (_commands.TryGetValue(commandName, out var existing) && existing is TCommand command)
                    return command;

                command = create();
                _commands[commandName] = command;
                return command;
            }
        }

        #endregion

        #region Presenter support

        /// <summary>Runs the initialization once; later calls do nothing.</summary>
        internal Task EnsureInitializedAsync(object parameter)
        {
            if (System.Threading.Interlocked.Exchange(ref _initialized, 1) == 1)
                return Task.CompletedTask;
            return InitializeWithParameterAsync(parameter);
        }

        internal virtual Task InitializeWithParameterAsync(object parameter)
        {
            return InitializeAsync();
        }

        void SubscribeMessages(IMessageHub hub)
        {
            foreach (var property in GetType().GetRuntimeProperties())
            {
                if (property.GetIndexParameters().Length > 0 || property.GetMethod == null)
                    continue;

                foreach (var attribute in property.GetCustomAttributes<OnMessageAttribute>(true))
                {
                    var commandProperty = property;
                    hub.Subscribe(this, attribute.MessageType, message =>
                    {
                        if (commandProperty.GetValue(this) is ICommand command && command.CanExecute(message))
                            command.Execute(message);
                    });
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// View model shown with a parameter: the presenter hands the parameter to InitializeAsync(parameter).
    /// </summary>
    public abstract class BaseViewModel<TParameter> : BaseViewModel
    {
        public virtual Task InitializeAsync(TParameter parameter)
        {
            return InitializeAsync();
        }

        internal override Task InitializeWithParameterAsync(object parameter)
        {
            if (parameter != null && !(parameter is TParameter))
                throw new ArgumentException(
                    $"{GetType().Name} is shown with a {typeof(TParameter).Name}, not a {parameter.GetType().Name}.", nameof(parameter));

            return InitializeAsync(parameter == null ? default(TParameter) : (TParameter)parameter);
        }
    }
}
