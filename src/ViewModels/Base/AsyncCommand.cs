using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui;

namespace Branevel.Mobile.ViewModels.Base
{
    /// <summary>
    /// Async Command Interface
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        /// <summary>
        /// Returns an awaitable Task
        /// </summary>
        Task ExecuteAsync(object parameter);

        /// <summary>
        /// Used to notify the command that it whether it can execute or not
        /// </summary>
        void ChangeCanExecute();
    }

    /// <summary>
    /// Async Command Class
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        /// <summary>
        /// Set only while the delegate runs; CanExecute returns false during that time, so a second
        /// tap cannot start an overlapping run.
        /// </summary>
        private bool _isExecuting;
        private readonly Func<object, Task> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly IAsyncErrorHandler _errorHandler;
        /// <summary>
        /// Subscribers are held weakly, so a bound control that is gone is not kept alive by this
        /// command.
        /// </summary>
        private readonly WeakEventManager _weakEventManager = new WeakEventManager();

        /// <summary>
        /// Constructor of the Async Command
        /// </summary>
        public AsyncCommand(Func<object, Task> execute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
        }

        /// <summary>
        /// Constructor of the Async Command
        /// </summary>
        public AsyncCommand(Func<Task> execute)
            : this(o => execute())
        {
            // The chained constructor gets a wrapping lambda that is never null, so only this
            // check catches a null execute.
            if (execute == null)
                throw new ArgumentNullException("execute");
        }

        /// <summary>
        /// Constructor of the Async Command
        /// </summary>
        public AsyncCommand(Func<object, Task> execute, Func<object, bool> canExecute)
            : this(execute)
        {
            if (canExecute == null)
                throw new ArgumentNullException("canExecute");

            _canExecute = canExecute;
        }

        /// <summary>
        /// Constructor of the Async Command
        /// </summary>
        public AsyncCommand(Func<Task> execute, Func<bool> canExecute)
            : this(o => execute(), o => canExecute())
        {
            // As with the single-delegate overload, the chained call sees only non-null lambdas,
            // so both checks have to happen here.
            if (execute == null)
                throw new ArgumentNullException("execute");

            if (canExecute == null)
                throw new ArgumentNullException("canExecute");
        }

        /// <summary>
        /// Fired when the command can executechanges
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _weakEventManager.AddEventHandler(value, nameof(CanExecuteChanged));
            }
            remove
            {
                _weakEventManager.RemoveEventHandler(value, nameof(CanExecuteChanged));
            }
        }

        /// <summary>
        /// Returns true if the command can be executed
        /// </summary>
        public bool CanExecute(object parameter)
        {
            // With no canExecute delegate, the command is available whenever it is not already
            // running.
            return !_isExecuting && (_canExecute?.Invoke(parameter) ?? true);
        }

        /// <summary>
        /// Executes the command if it can be executed
        /// </summary>
        public async Task ExecuteAsync(object parameter)
        {
            if (CanExecute(parameter))
            {
                try
                {
                    // Set before the await, so a call made while the delegate is pending sees
                    // CanExecute return false and does nothing.
                    _isExecuting = true;
                    await _execute(parameter);
                }
                finally
                {
                    // Cleared in finally so an exception from the delegate doesn't leave the
                    // command disabled.
                    _isExecuting = false;
                }
            }

            // Raised whether or not the delegate ran, and after the flag is cleared, so bound
            // controls re-query and enable again.
            ChangeCanExecute();
        }

        /// <summary>
        /// Notifies the command that it whether or not it can execute
        /// </summary>
        public void ChangeCanExecute() =>
            _weakEventManager.HandleEvent(this, EventArgs.Empty, nameof(CanExecuteChanged));

        #region Explicit implementations
        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        /// <summary>
        /// ICommand.Execute cannot return a task, so the run is not awaited. Exceptions go to
        /// _errorHandler, and with no handler they are caught and dropped.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            TaskUtilities.FireAndForgetSafeAsync(ExecuteAsync(parameter), _errorHandler);
        }
        #endregion
    }

    /// <summary>
    /// Async Command whose delegate takes the command parameter as a T
    /// </summary>
    public class AsyncCommand<T> : AsyncCommand
    {
        /// <summary>
        /// Constructor of the Async Command
        /// </summary>
        public AsyncCommand(Func<T, Task> execute)
            : base(o => execute(o is T value ? value : default))
        {
            if (execute == null)
                throw new ArgumentNullException("execute");
        }
    }

    /// <summary>
    /// Receives the exceptions of commands run through ICommand.Execute
    /// </summary>
    public interface IAsyncErrorHandler
    {
        void HandleError(Exception ex);
    }
}
