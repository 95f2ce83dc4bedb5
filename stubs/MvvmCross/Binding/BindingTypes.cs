// Stand-in for MvvmCross binding basics: MvxBindingMode and MvxBindingTrace
// (Cirrious.MvvmCross.Binding), MvxTraceLevel (Cirrious.CrossCore.Platform) and the custom target
// binding bases (Cirrious.MvvmCross.Binding.Bindings.Target).
using System;
using Cirrious.CrossCore.Platform;

namespace Cirrious.CrossCore.Platform
{
    public enum MvxTraceLevel { Warning, Error }
}

namespace Cirrious.MvvmCross.Binding
{
    public enum MvxBindingMode { Default, TwoWay, OneWay, OneTime }

    public static class MvxBindingTrace
    {
        public static void Trace(MvxTraceLevel level, string message, params object[] args)
        {
            var text = "MvxBind:" + level + ": " + (args != null && args.Length > 0 ? string.Format(message, args) : message);
            if (level == MvxTraceLevel.Error) UnityEngine.Debug.LogError(text);
            else if (level == MvxTraceLevel.Warning) UnityEngine.Debug.LogWarning(text);
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target
{
    public abstract class MvxTargetBinding : IDisposable
    {
        protected MvxTargetBinding(object target) { Target = target; }

        protected object Target { get; private set; }

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode { get { return MvxBindingMode.OneWay; } }

        public void Dispose() { Dispose(true); }

        protected virtual void Dispose(bool isDisposing) { }
    }

    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        protected MvxConvertingTargetBinding(object target) : base(target) { }

        protected abstract void SetValueImpl(object target, object value);
    }
}
