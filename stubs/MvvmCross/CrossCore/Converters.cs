// Stand-in for MvvmCross's value converters (Cirrious.CrossCore.Converters): the converter interface,
// its bases, and the registry of converters by name used by WithConversion("Name").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.CrossCore.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert((TFrom)MvxValueCoercion.Coerce(value, typeof(TFrom)), targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack((TTo)MvxValueCoercion.Coerce(value, typeof(TTo)), targetType, parameter, culture);
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Converters by name. A name not registered is looked up once among the loaded
    /// converter classes (the class name without "ValueConverter" or "Converter") and the public
    /// static converter fields and properties (their own name).</summary>
    public static class MvxValueConverterRegistry
    {
        static readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();
        static bool filled;

        /// <summary>
        /// Unlike MvvmCross, whose registry is filled during setup and also takes converters added
        /// by name through AddOrOverwrite, this stub has no way to add a converter and fills itself
        /// only once, on the first name it lacks. A name still missing after that scan gives null
        /// on every later call, with no new scan.
        /// </summary>
        public static IMvxValueConverter Find(string name)
        {
            lock (converters)
            {
                if (converters.TryGetValue(name, out var found)) return found;
                if (!filled) { filled = true; Fill(); }
                converters.TryGetValue(name, out found);
                return found;
            }
        }

        static void Fill()
        {
            foreach (var type in MvxTypeCache.AllTypes())
            {
                if (type.IsGenericTypeDefinition) continue;
                if (typeof(IMvxValueConverter).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var name = type.Name;
                    foreach (var suffix in new[] { "ValueConverter", "Converter" })
                        if (name.EndsWith(suffix) && name.Length > suffix.Length) { name = name.Substring(0, name.Length - suffix.Length); break; }
                    if (!converters.ContainsKey(name)) converters[name] = (IMvxValueConverter)Activator.CreateInstance(type);
                }
                foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => typeof(IMvxValueConverter).IsAssignableFrom(f.FieldType)))
                    if (!converters.ContainsKey(f.Name) && f.GetValue(null) is IMvxValueConverter c) converters[f.Name] = c;
                foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => typeof(IMvxValueConverter).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0))
                    if (!converters.ContainsKey(p.Name) && p.GetValue(null) is IMvxValueConverter c) converters[p.Name] = c;
            }
        }
    }

    /// <summary>The types of the loaded assemblies that use the framework (for lookups by reflection).</summary>
    public static class MvxTypeCache
    {
        public static IEnumerable<Type> AllTypes()
        {
            var framework = typeof(MvxTypeCache).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                if (asm != framework && !asm.GetReferencedAssemblies().Any(r => r.Name == framework.GetName().Name)) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types) yield return t;
            }
        }
    }
}
