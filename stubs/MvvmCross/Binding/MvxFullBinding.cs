// Stand-in for MvvmCross's binding engine (Cirrious.MvvmCross.Binding): a binding follows its source
// path from the data context, listens for property and collection changes at every step, converts
// the value (or uses the fallback when the path cannot be read) and writes it to the target; a
// two-way target writes its changes back to the source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        readonly MvxBindingDescription d;
        readonly MvxSourcePath source;
        readonly MvxTarget target;
        readonly IMvxValueConverter converter;
        readonly MvxBindingMode mode;
        bool updatingTarget;
        bool doneOnce;

        public MvxFullBinding(MvxBindingDescription description)
        {
            d = description;
            var targetObject = d.Target;
            var targetName = d.TargetName;
            if (d.TargetExpression != null)
            {
                var steps = MvxSourcePath.Parse(d.TargetExpression);
                for (int i = 0; i < steps.Count - 1; i++) targetObject = steps[i].Read(targetObject);
                targetName = steps.Count > 0 ? steps[steps.Count - 1].Name : null;
            }
            target = MvxTarget.Create(targetObject, targetName, d);
            converter = d.Converter;
            if (converter == null && d.ConverterName != null)
            {
                converter = MvxValueConverterRegistry.Find(d.ConverterName);
                if (converter == null) MvxBindingTrace.Trace(MvxTraceLevel.Error, "No value converter named " + d.ConverterName);
            }
            mode = d.Mode == MvxBindingMode.Default ? target.DefaultMode : d.Mode;
            source = new MvxSourcePath(d.SourceExpression != null ? MvxSourcePath.Parse(d.SourceExpression) : MvxSourcePath.Parse(d.SourcePath), OnSourceChanged);
            if (mode == MvxBindingMode.TwoWay) target.ValueChanged += OnTargetChanged;
        }

        public object DataContext
        {
            set
            {
                doneOnce = false;
                source.Attach(value);
                UpdateTarget();
            }
        }

        void OnSourceChanged() { UpdateTarget(); }

        void UpdateTarget()
        {
            if (mode == MvxBindingMode.OneTime && doneOnce) return;
            object value;
            if (!source.TryGetValue(out value))
            {
                if (!d.HasFallback) return;
                value = d.FallbackValue;
            }
            else if (converter != null)
            {
                try { value = converter.Convert(value, target.ValueType, d.ConverterParameter, CultureInfo.CurrentUICulture); }
                catch (Exception e)
                {
                    MvxBindingTrace.Trace(MvxTraceLevel.Error, "Conversion failed for " + Describe() + ": " + e);
                    if (!d.HasFallback) return;
                    value = d.FallbackValue;
                }
            }
            updatingTarget = true;
            try
            {
                target.Set(value);
                if (mode == MvxBindingMode.OneTime) { doneOnce = true; source.Detach(); }
            }
            catch (Exception e) { MvxBindingTrace.Trace(MvxTraceLevel.Error, "Setting " + Describe() + " failed: " + e); }
            finally { updatingTarget = false; }
        }

        void OnTargetChanged(object value)
        {
            if (updatingTarget) return;
            try
            {
                if (converter != null)
                    value = converter.ConvertBack(value, source.LastValueType ?? typeof(object), d.ConverterParameter, CultureInfo.CurrentUICulture);
                source.TrySetValue(value);
            }
            catch (Exception e) { MvxBindingTrace.Trace(MvxTraceLevel.Error, "Writing back " + Describe() + " failed: " + e); }
        }

        string Describe()
        {
            return (d.Target is UnityEngine.Object o && o ? o.name : d.Target?.GetType().Name) + "." + (target.Name ?? "(default)") + " <- " + (d.SourcePath ?? d.SourceExpression?.ToString());
        }

        public void Dispose()
        {
            source.Detach();
            target.ValueChanged -= OnTargetChanged;
            target.Dispose();
        }
    }

    /// <summary>One member or index along a source path.</summary>
    public class MvxPathStep
    {
        public string Name;
        public object[] Index;

        public object Read(object obj)
        {
            if (Index == null)
            {
                var m = MvxMembers.Find(obj.GetType(), Name);
                if (m is PropertyInfo p) return p.GetValue(obj);
                if (m is FieldInfo f) return f.GetValue(obj);
                throw new MissingMemberException(obj.GetType().Name, Name);
            }
            if (obj is Array arr) return arr.GetValue(Index.Select(Convert.ToInt64).ToArray());
            if (obj is IList list && Index.Length == 1 && Index[0] is int i) return list[i];
            var indexer = obj.GetType().GetProperties().First(pi => pi.GetIndexParameters().Length == Index.Length);
            return indexer.GetValue(obj, Index);
        }

        public Type ValueType(object obj)
        {
            if (Index != null) return obj is Array arr ? arr.GetType().GetElementType() : obj.GetType().GetProperties().First(pi => pi.GetIndexParameters().Length == Index.Length).PropertyType;
            var m = MvxMembers.Find(obj.GetType(), Name);
            return m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType;
        }

        public void Write(object obj, object value)
        {
            var type = ValueType(obj);
            value = MvxValueCoercion.Coerce(value, type);
            if (Index == null)
            {
                var m = MvxMembers.Find(obj.GetType(), Name);
                if (m is PropertyInfo p) p.SetValue(obj, value);
                else ((FieldInfo)m).SetValue(obj, value);
            }
            else if (obj is Array arr) arr.SetValue(value, Index.Select(Convert.ToInt64).ToArray());
            else obj.GetType().GetProperties().First(pi => pi.GetIndexParameters().Length == Index.Length).SetValue(obj, value, Index);
        }
    }

    /// <summary>Members by name, the most derived declaration first (so a 'new' property wins).</summary>
    public static class MvxMembers
    {
        public static MemberInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperties(flags).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (p != null) return p;
                var f = t.GetField(name, flags);
                if (f != null) return f;
            }
            return null;
        }
    }

    /// <summary>A path of members from a data context, listened to at every step.</summary>
    public class MvxSourcePath
    {
        readonly List<MvxPathStep> steps;
        readonly Action changed;
        readonly List<Action> unsubscribe = new List<Action>();
        object root;
        bool attached;

        public MvxSourcePath(List<MvxPathStep> steps, Action changed)
        {
            this.steps = steps;
            this.changed = changed;
        }

        public Type LastValueType { get; private set; }

        public static List<MvxPathStep> Parse(LambdaExpression expression)
        {
            var steps = new List<MvxPathStep>();
            Parse(expression.Body, expression.Parameters[0], steps);
            return steps;
        }

        static void Parse(Expression e, ParameterExpression root, List<MvxPathStep> steps)
        {
            while (e is UnaryExpression u && (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked || u.NodeType == ExpressionType.TypeAs))
                e = u.Operand;
            if (e == root) return;
            switch (e)
            {
                case MemberExpression m when m.Expression != null:
                    Parse(m.Expression, root, steps);
                    steps.Add(new MvxPathStep { Name = m.Member.Name });
                    return;
                case MethodCallExpression c when c.Method.Name == "get_Item" && c.Object != null:
                    Parse(c.Object, root, steps);
                    steps.Add(new MvxPathStep { Index = c.Arguments.Select(Evaluate).ToArray() });
                    return;
                case BinaryExpression b when b.NodeType == ExpressionType.ArrayIndex:
                    Parse(b.Left, root, steps);
                    steps.Add(new MvxPathStep { Index = new[] { Evaluate(b.Right) } });
                    return;
            }
            throw new ArgumentException("Unsupported binding path " + e);
        }

        static object Evaluate(Expression e)
        {
            if (e is ConstantExpression c) return c.Value;
            return Expression.Lambda(e).Compile().DynamicInvoke();
        }

        /// <summary>Parses a text path such as "A.B[0].C" (empty: the data context itself).</summary>
        public static List<MvxPathStep> Parse(string path)
        {
            var steps = new List<MvxPathStep>();
            if (string.IsNullOrEmpty(path)) return steps;
            foreach (var part in path.Split('.'))
            {
                var name = part;
                var bracket = name.IndexOf('[');
                var index = bracket >= 0 ? name.Substring(bracket + 1).TrimEnd(']') : null;
                if (bracket >= 0) name = name.Substring(0, bracket);
                if (name.Length > 0) steps.Add(new MvxPathStep { Name = name.Trim() });
                if (index != null)
                    steps.Add(new MvxPathStep { Index = new object[] { int.TryParse(index, out var i) ? (object)i : index.Trim('"', '\'') } });
            }
            return steps;
        }

        public void Attach(object dataContext)
        {
            root = dataContext;
            attached = true;
            Rewire();
        }

        public void Detach()
        {
            attached = false;
            foreach (var u in unsubscribe) u();
            unsubscribe.Clear();
        }

        void Rewire()
        {
            foreach (var u in unsubscribe) u();
            unsubscribe.Clear();
            if (!attached) return;
            var obj = root;
            for (int i = 0; i < steps.Count && obj != null; i++)
            {
                Listen(obj, steps[i]);
                try { obj = steps[i].Read(obj); }
                catch (Exception) { return; }
            }
        }

        void Listen(object obj, MvxPathStep step)
        {
            if (obj is INotifyPropertyChanged inpc)
            {
                PropertyChangedEventHandler h = (s, e) =>
                {
                    var n = e.PropertyName;
                    if (string.IsNullOrEmpty(n) || n == step.Name || (step.Index != null && (n == "Item[]" || n == "Item"))) OnChanged();
                };
                inpc.PropertyChanged += h;
                unsubscribe.Add(() => inpc.PropertyChanged -= h);
            }
            if (step.Index != null && obj is INotifyCollectionChanged incc)
            {
                NotifyCollectionChangedEventHandler h = (s, e) => OnChanged();
                incc.CollectionChanged += h;
                unsubscribe.Add(() => incc.CollectionChanged -= h);
            }
        }

        void OnChanged()
        {
            Rewire();
            changed();
        }

        /// <summary>False when the data context or a step on the way is missing.</summary>
        public bool TryGetValue(out object value)
        {
            value = root;
            if (root == null) return false;
            foreach (var step in steps)
            {
                if (value == null) return false;
                try
                {
                    LastValueType = step.ValueType(value);
                    value = step.Read(value);
                }
                catch (Exception) { value = null; return false; }
            }
            return true;
        }

        public bool TrySetValue(object value)
        {
            if (steps.Count == 0) return false;
            var obj = root;
            for (int i = 0; i < steps.Count - 1 && obj != null; i++) obj = steps[i].Read(obj);
            if (obj == null) return false;
            steps[steps.Count - 1].Write(obj, value);
            return true;
        }
    }
}
