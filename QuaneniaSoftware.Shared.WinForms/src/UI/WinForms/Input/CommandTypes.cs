using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace QuaneniaSoftware.UI.WinForms.Input;

/// <summary>Represents a <see cref="ICommand"/> with a strongly-typed <see cref="ICommand.Execute"/> method.</summary>
/// <typeparam name="T">The type the <see cref="ICommand.Execute"/> method accepts.</typeparam>
public interface ICommand<T> : ICommand
{
    /// <summary>Defines the method that determines whether a specified command can execute.</summary>
    /// <param name="parameter">The parameter of type <typeparamref name="T"/>.</param>
    /// <returns><c>true</c> if the command can be executed; otherwise, <c>false</c>.</returns>
    bool CanExecute(T parameter);

    /// <summary>Defines a method that executes a command.</summary>
    /// <param name="parameter">The parameter of type <typeparamref name="T"/>.</param>
    void Execute(T parameter);
}

/// <summary>Represents a delegating <see cref="ICommand"/> with a strongly-typed <see cref="ICommand{T}.Execute"/> method.</summary>
/// <typeparam name="T">The type the <see cref="ICommand{T}.Execute"/> method accepts.</typeparam>
public class DelegateCommand<T> : ICommand<T>
{
    /// <summary>
    /// A null check means the command is always executable; CanExecute then returns true for every
    /// parameter.
    /// </summary>
    private readonly Func<T, bool> canExecuteFunc;
    private readonly Action<T> executeAction;

    // Events
    /// <summary>Occurs when changes occur that could impact the ability to execute the command.</summary>
    public event EventHandler CanExecuteChanged;

    // Constructors and destructor
    /// <summary>Initializes a new instance of the <see cref="DelegateCommand&lt;T&gt;"/> class.</summary>
    /// <param name="executeAction">An <see cref="Action"/> to invoke when the command is executed.</param>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    public DelegateCommand(Action<T> executeAction)
        : this(executeAction, null) { }

    /// <summary>Initializes a new instance of the <see cref="DelegateCommand&lt;T&gt;"/> class.</summary>
    /// <param name="executeAction">An <see cref="Action"/> to invoke when the command is executed.</param>
    /// <param name="canExecuteFunc">An optional <see cref="Func{T,Boolean}"/> to determine whether the command can execute.</param>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    public DelegateCommand(Action<T> executeAction, Func<T, bool> canExecuteFunc)
    {
        // Only the action is required; passing a null check is allowed and leaves the command
        // always enabled.
        this.executeAction = executeAction ?? throw new ArgumentNullException(nameof(executeAction));
        this.canExecuteFunc = canExecuteFunc;
    }

    // Methods
    /// <summary>Defines the method that determines whether a specified command can execute.</summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns><c>true</c> if the command can be executed; otherwise, <c>false</c>.</returns>
    bool ICommand.CanExecute(object parameter) => CanExecute((T)parameter);

    /// <summary>Executes the command.</summary>
    /// <param name="parameter">The parameter.</param>
    void ICommand.Execute(object parameter) => Execute((T)parameter);

    /// <summary>Defines the method that determines whether a specified command can execute.</summary>
    /// <param name="parameter">The parameter of type <typeparamref name="T"/>.</param>
    /// <returns><c>true</c> if the command can be executed; otherwise, <c>false</c>.</returns>
    public bool CanExecute(T parameter) => canExecuteFunc?.Invoke(parameter) ?? true;

    /// <summary>Executes the command.</summary>
    /// <param name="parameter">The parameter of type <typeparamref name="T"/>.</param>
    public void Execute(T parameter)
    {
        // Execute re-checks the condition itself, so calling it directly while disabled does
        // nothing and never throws.
        if (CanExecute(parameter))
            executeAction(parameter);
    }

    /// <summary>Raises the <see cref="CanExecuteChanged"/> event.</summary>
    [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
