// Stand-in for MvvmCross's binding context (Cirrious.MvvmCross.Binding.BindingContext): the data
// context of a view, the bindings that follow it, and the bind actions delayed until it is set.
using System;
using System.Collections.Generic;

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContextOwner { }

    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        event EventHandler DataContextChanged;
        void DelayBind(Action action);
        void RegisterBinding(IMvxUpdateableBinding binding);
        void ClearAllBindings();
    }

    /// <summary>A binding that moves to a new data context.</summary>
    public interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        readonly List<IMvxUpdateableBinding> bindings = new List<IMvxUpdateableBinding>();
        readonly List<Action> delayed = new List<Action>();
        object dataContext;

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                if (ReferenceEquals(dataContext, value)) return;
                dataContext = value;
                foreach (var b in bindings.ToArray()) b.DataContext = value;
                if (value != null) RunDelayed();
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Runs now if the data context is set, else when it is.</summary>
        public void DelayBind(Action action)
        {
            delayed.Add(action);
            if (dataContext != null) RunDelayed();
        }

        void RunDelayed()
        {
            var actions = delayed.ToArray();
            delayed.Clear();
            foreach (var a in actions) a();
        }

        public void RegisterBinding(IMvxUpdateableBinding binding)
        {
            bindings.Add(binding);
            binding.DataContext = dataContext;
        }

        public void ClearAllBindings()
        {
            var all = bindings.ToArray();
            bindings.Clear();
            delayed.Clear();
            foreach (var b in all) b.Dispose();
        }
    }
}
