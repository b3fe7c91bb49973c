// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): async commands.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NControl.Mvvm
{
    /// <summary>
    /// A command whose work is a task.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }

    /// <summary>
    /// Base of the async commands: Execute starts ExecuteAsync without waiting for it.
    /// </summary>
    public abstract class AsyncCommandBase : IAsyncCommand
    {
        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);

        public abstract Task ExecuteAsync(object parameter);

        /// <summary>
        /// Runs the command without waiting for it (as a button does). A failure cannot reach the caller here,
        /// so it is written to the error output instead of taking the process down.
        /// </summary>
        public async void Execute(object parameter)
        {
            try
            {
                await ExecuteAsync(parameter);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"NControl.Mvvm: command failed: {ex}");
            }
        }

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        public void ChangeCanExecute()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Async command with a typed parameter. While it runs it cannot execute again.
    /// </summary>
    public class AsyncCommand<T> : AsyncCommandBase
    {
        readonly Func<T, Task> _execute;
        readonly Func<T, bool> _canExecute;
        int _running;

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool IsExecuting => _running > 0;

        public override bool CanExecute(object parameter)
        {
            if (IsExecuting || !TryConvert(parameter, out var value))
                return false;
            return _canExecute == null || _canExecute(value);
        }

        public override async Task ExecuteAsync(object parameter)
        {
            if (!TryConvert(parameter, out var value))
                throw new ArgumentException($"The command takes a {typeof(T).Name}, not a {parameter.GetType().Name}.", nameof(parameter));

            _running++;
            ChangeCanExecute();
            try
            {
                await _execute(value);
            }
            finally
            {
                _running--;
                ChangeCanExecute();
            }
        }

        static bool TryConvert(object parameter, out T value)
        {
            if (parameter is T typed)
            {
                value = typed;
                return true;
            }

            value = default(T);
            // null stands for "no argument" where T can hold it
            return parameter == null && (!typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null);
        }
    }
}
