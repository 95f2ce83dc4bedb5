// Stand-in for MvvmCross's MvxNotifyPropertyChanged (Cirrious.MvvmCross.ViewModels): property change
// by name or by expression, raised on the main thread.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Cirrious.CrossCore.Core;

namespace Cirrious.MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(MvxPropertyName.Of(property));
        }

        public void RaisePropertyChanged(string whichProperty)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
        }

        public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            // Always goes through MvxMainThread. MvvmCross lets an object turn this off with
            // ShouldAlwaysRaiseInpcOnUserInterfaceThread, which this stub lacks.
            MvxMainThread.Run(() => PropertyChanged?.Invoke(this, changedArgs));
        }

        protected void InvokeOnMainThread(Action action)
        {
            MvxMainThread.Run(action);
        }
    }

    /// <summary>The name of the last member in a property expression such as () => A.B.</summary>
    public static class MvxPropertyName
    {
        public static string Of(LambdaExpression expression)
        {
            var body = expression.Body;
            while (body is UnaryExpression u && (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked))
                body = u.Operand;
            if (body is MemberExpression m) return m.Member.Name;
            throw new ArgumentException("Not a property expression: " + expression);
        }
    }
}
