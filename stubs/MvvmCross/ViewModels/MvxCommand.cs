// Stand-in for MvvmCross's MvxCommand and MvxCommand<T> (Cirrious.MvvmCross.ViewModels). The typed
// command converts its parameter (an enum to an int and back, numbers and strings by Convert).
using System;
using System.Windows.Input;

namespace Cirrious.MvvmCross.ViewModels
{
    public class MvxCommand : ICommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Never raised here: this stub has no RaiseCanExecuteChanged, unlike MvvmCross's
        /// MvxCommand.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) { return canExecute == null || canExecute(); }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter)) execute();
        }
    }

    public class MvxCommand<T> : ICommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Never raised either; this stub has no RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) { return canExecute == null || canExecute((T)MvxValueCoercion.Coerce(parameter, typeof(T))); }

        public void Execute(object parameter)
        {
            var p = (T)MvxValueCoercion.Coerce(parameter, typeof(T));
            if (canExecute == null || canExecute(p)) execute(p);
        }
    }

    /// <summary>Converts a value to a type the way bindings and commands need it.</summary>
    public static class MvxValueCoercion
    {
        public static object Coerce(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (target.IsEnum)
                return value is string s ? Enum.Parse(target, s) : Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target)));
            if (target == typeof(string)) return value.ToString();
            if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }
    }
}
