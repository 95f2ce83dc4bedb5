// Stand-in for MvvmCross's fluent binding API (Cirrious.MvvmCross.Binding.BindingContext):
// set.Bind(target).For(..).To(..).WithConversion(..)...; Apply() makes the bindings, which then
// follow the owner's data context.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cirrious.CrossCore.Converters;

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    /// <summary>What one Bind call describes.</summary>
    public class MvxBindingDescription
    {
        public object Target;
        public LambdaExpression TargetExpression;
        public string TargetName;
        public LambdaExpression SourceExpression;
        public string SourcePath;
        public IMvxValueConverter Converter;
        public string ConverterName;
        public object ConverterParameter;
        public object FallbackValue;
        public bool HasFallback;
        public MvxBindingMode Mode = MvxBindingMode.Default;
        public object CommandParameter;
        public bool HasCommandParameter;
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> : IMvxFluentBindingSet<TSource> where TOwner : class
    {
        readonly IMvxBindingContext context;
        readonly List<MvxBindingDescription> descriptions = new List<MvxBindingDescription>();

        public MvxFluentBindingDescriptionSet(TOwner owner, IMvxBindingContext context)
        {
            this.context = context;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            var d = new MvxBindingDescription { Target = target };
            descriptions.Add(d);
            return new MvxFluentBindingDescription<TTarget, TSource>(this, d);
        }

        public void Apply()
        {
            foreach (var d in descriptions)
            {
                try { context.RegisterBinding(new MvxFullBinding(d)); }
                catch (Exception e)
                {
                    MvxBindingTrace.Trace(Cirrious.CrossCore.Platform.MvxTraceLevel.Error, "Binding of " + d.Target + " failed: " + e.Message);
                }
            }
            descriptions.Clear();
        }
    }

    /// <summary>Lets a description chain on to the next Bind or to Apply.</summary>
    public interface IMvxFluentBindingSet<TSource>
    {
        MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class;
        void Apply();
    }

    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        readonly IMvxFluentBindingSet<TSource> set;
        readonly MvxBindingDescription d;

        internal MvxFluentBindingDescription(IMvxFluentBindingSet<TSource> set, MvxBindingDescription description)
        {
            this.set = set;
            d = description;
        }

        public MvxFluentBindingDescription<TOther, TSource> Bind<TOther>(TOther target) where TOther : class { return set.Bind(target); }

        public void Apply() { set.Apply(); }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName) { d.TargetName = targetPropertyName; return this; }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath) { d.TargetExpression = targetPropertyPath; return this; }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath) { d.SourcePath = sourcePropertyPath; return this; }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty) { d.SourceExpression = sourceProperty; return this; }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            d.ConverterName = converterName;
            d.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            d.Converter = converter;
            d.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallback) { d.FallbackValue = fallback; d.HasFallback = true; return this; }

        /// <summary>
        /// Mode is private and reached only through OneWay and OneTime, so unlike MvvmCross's
        /// fluent description, which also offers a public Mode, TwoWay and OneWayToSource, a
        /// binding made here becomes two-way only through the target's default mode.
        /// </summary>
        MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode) { d.Mode = mode; return this; }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() { return Mode(MvxBindingMode.OneWay); }

        public MvxFluentBindingDescription<TTarget, TSource> OneTime() { return Mode(MvxBindingMode.OneTime); }

        public MvxFluentBindingDescription<TTarget, TSource> CommandParameter(object parameter)
        {
            d.CommandParameter = parameter;
            d.HasCommandParameter = true;
            return this;
        }
    }
}
