// Stand-in for MvvmCross's IoC container (Cirrious.CrossCore.Mvx): singletons and
// construction by constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cirrious.CrossCore
{
    /// <summary>
    /// Only singletons can be registered in this stub, each under the exact type given, and a later
    /// registration of that type replaces the earlier one; MvvmCross's container also registers
    /// types and lazily constructed singletons.
    /// </summary>
    public static class Mvx
    {
        static readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            lock (resolvers) resolvers[typeof(TInterface)] = () => instance;
        }

        public static bool CanResolve<T>() where T : class { return CanResolve(typeof(T)); }

        public static bool CanResolve(Type type)
        {
            lock (resolvers) return resolvers.ContainsKey(type);
        }

        public static T Resolve<T>() where T : class { return (T)Resolve(typeof(T)); }

        public static object Resolve(Type type)
        {
            if (!TryResolve(type, out var resolved))
                throw new InvalidOperationException("Failed to resolve type " + type.FullName);
            return resolved;
        }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            var ok = TryResolve(typeof(T), out var o);
            resolved = (T)o;
            return ok;
        }

        public static bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (resolvers)
                if (!resolvers.TryGetValue(type, out resolver)) { resolved = null; return false; }
            resolved = resolver();
            return true;
        }

        /// <summary>Uses the public constructor with the most parameters that can all be resolved
        /// (or have a default value).</summary>
        public static object IocConstruct(Type type)
        {
            foreach (var ctor in type.GetConstructors(BindingFlags.Public | BindingFlags.Instance).OrderByDescending(c => c.GetParameters().Length))
            {
                var ps = ctor.GetParameters();
                var args = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    if (TryResolve(ps[i].ParameterType, out var a)) args[i] = a;
                    else if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
                    else ok = false;
                }
                if (ok) return ctor.Invoke(args);
            }
            throw new InvalidOperationException("Failed to construct " + type.FullName + ": no constructor whose parameters can be resolved");
        }
    }
}

namespace Cirrious.CrossCore
{
    using System.Windows.Input;

    /// <summary>Runs a command that takes no parameter, as the game calls `command.Execute()`.</summary>
    public static class MvxCommandExtensions
    {
        public static void Execute(this ICommand command)
        {
            command.Execute(null);
        }
    }
}
