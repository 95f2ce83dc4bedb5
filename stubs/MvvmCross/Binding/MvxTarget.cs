// Stand-in for MvvmCross's Unity target bindings: how a bound value reaches a target. GameObject
// (default or "active") -> SetActive (a string when not empty, a value when not its default);
// UILabel -> text; UISprite -> spriteName; UITexture -> mainTexture (a texture, or a path given
// to TextureLoader); UIToggle and UIInput -> value, two-way;
// UIButton (default or "click") -> runs the bound ICommand on a tap, CanExecute disabling it, plus
// "CommandParameter"; anything else -> the named property or field, two-way when the target has an
// event named after it ("SelectedItemChanged"); a collection source's default is ItemsSource.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using UnityEngine;

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    public abstract class MvxTarget : IDisposable
    {
        /// <summary>Loads the texture a UITexture binding gets as a path.</summary>
        public static Func<string, Texture> TextureLoader = path => Resources.Load<Texture>(path);

        public string Name { get; protected set; }
        public virtual Type ValueType { get { return typeof(object); } }
        public virtual MvxBindingMode DefaultMode { get { return MvxBindingMode.OneWay; } }
        public event Action<object> ValueChanged;

        public abstract void Set(object value);

        protected void RaiseValueChanged(object value) { ValueChanged?.Invoke(value); }

        public virtual void Dispose() { }

        public static MvxTarget Create(object target, string name, MvxBindingDescription d)
        {
            if (target == null) throw new ArgumentNullException("target", "bound target is null");
            bool byDefault = name == null;
            switch (target)
            {
                case GameObject go when byDefault || name == "active":
                    return new Setter("active", typeof(bool), v => go.SetActive(ToBoolean(v)));
                case UILabel label when byDefault:
                    return new Setter("text", typeof(string), v => label.text = v == null ? string.Empty : v.ToString());
                case UISprite sprite when byDefault:
                    return new Setter("spriteName", typeof(string), v => sprite.spriteName = v?.ToString());
                case UITexture texture when byDefault || name == "mainTexture":
                    return new Setter("mainTexture", typeof(Texture), v => texture.mainTexture = v as Texture ?? (v == null ? null : TextureLoader(v.ToString())));
                case UIToggle toggle when byDefault || name == "value":
                    return new EventDelegateTarget("value", typeof(bool), toggle.onChange, () => toggle.value, v => toggle.value = (bool)MvxValueCoercion.Coerce(v, typeof(bool)));
                case UIInput input when byDefault || name == "value":
                    return new EventDelegateTarget("value", typeof(string), input.onChange, () => input.value, v => input.value = v?.ToString() ?? string.Empty);
                case UIButton button when byDefault || name == "click":
                    return new ButtonCommandTarget(button, d);
                case UIButton button when name == "CommandParameter":
                    return new Setter(name, typeof(object), v => ButtonCommandTarget.StateOf(button).BoundParameter = v);
            }
            if (byDefault)
            {
                if (MvxMembers.Find(target.GetType(), "ItemsSource") != null) name = "ItemsSource";
                else throw new ArgumentException("No default binding target on " + target.GetType().Name);
            }
            return new MemberTarget(target, name);
        }

        /// <summary>The framework's bool of a bound value: a string is true when not empty, any
        /// other value when not null and not its type's default.</summary>
        static bool ToBoolean(object value)
        {
            if (value is string s) return s.Length > 0;
            if (value == null || !value.GetType().IsValueType) return value != null;
            return !value.Equals(Activator.CreateInstance(value.GetType()));
        }

        sealed class Setter : MvxTarget
        {
            readonly Type type;
            readonly Action<object> set;
            public Setter(string name, Type type, Action<object> set) { Name = name; this.type = type; this.set = set; }
            public override Type ValueType { get { return type; } }
            public override void Set(object value) { set(value); }
        }

        /// <summary>An NGUI widget whose value changes run an EventDelegate list: two-way.</summary>
        sealed class EventDelegateTarget : MvxTarget
        {
            readonly Type type;
            readonly System.Collections.Generic.List<EventDelegate> list;
            readonly Action<object> set;
            readonly EventDelegate listener;

            public EventDelegateTarget(string name, Type type, System.Collections.Generic.List<EventDelegate> list, Func<object> get, Action<object> set)
            {
                Name = name;
                this.type = type;
                this.list = list;
                this.set = set;
                listener = EventDelegate.Add(list, () => RaiseValueChanged(get()));
            }

            public override Type ValueType { get { return type; } }
            public override MvxBindingMode DefaultMode { get { return MvxBindingMode.TwoWay; } }
            public override void Set(object value) { set(value); }
            public override void Dispose() { list.Remove(listener); }
        }

        /// <summary>A button runs its bound command on a tap; a command that cannot execute
        /// disables the button (and enables it again when it can).</summary>
        sealed class ButtonCommandTarget : MvxTarget
        {
            internal class ButtonState { public object BoundParameter; }
            static readonly ConditionalWeakTable<UIButton, ButtonState> states = new ConditionalWeakTable<UIButton, ButtonState>();
            internal static ButtonState StateOf(UIButton b) { return states.GetOrCreateValue(b); }

            readonly UIButton button;
            readonly MvxBindingDescription d;
            readonly EventDelegate listener;
            ICommand command;
            bool disabledByCommand;

            public ButtonCommandTarget(UIButton button, MvxBindingDescription d)
            {
                Name = "click";
                this.button = button;
                this.d = d;
                listener = EventDelegate.Add(button.onClick, OnClick);
            }

            public override Type ValueType { get { return typeof(ICommand); } }

            object Parameter { get { return d.HasCommandParameter ? d.CommandParameter : StateOf(button).BoundParameter; } }

            void OnClick()
            {
                var c = command;
                if (c != null && c.CanExecute(Parameter)) c.Execute(Parameter);
            }

            public override void Set(object value)
            {
                if (command != null) command.CanExecuteChanged -= OnCanExecuteChanged;
                command = value as ICommand;
                if (command != null) command.CanExecuteChanged += OnCanExecuteChanged;
                OnCanExecuteChanged(null, null);
            }

            void OnCanExecuteChanged(object sender, EventArgs e)
            {
                if (!button) return;
                bool can = command == null || command.CanExecute(Parameter);
                if (!can && button.isEnabled) { button.isEnabled = false; disabledByCommand = true; }
                else if (can && disabledByCommand) { button.isEnabled = true; disabledByCommand = false; }
            }

            public override void Dispose()
            {
                if (command != null) command.CanExecuteChanged -= OnCanExecuteChanged;
                button.onClick.Remove(listener);
            }
        }

        /// <summary>A property or field by name; two-way when the target has a NameChanged event.</summary>
        sealed class MemberTarget : MvxTarget
        {
            readonly object target;
            readonly MemberInfo member;
            readonly EventInfo changedEvent;
            readonly EventHandler handler;

            public MemberTarget(object target, string name)
            {
                this.target = target;
                Name = name;
                member = MvxMembers.Find(target.GetType(), name);
                if (member == null) throw new MissingMemberException(target.GetType().Name, name);
                changedEvent = target.GetType().GetEvent(name + "Changed");
                if (changedEvent != null && changedEvent.EventHandlerType == typeof(EventHandler))
                {
                    handler = (s, e) => RaiseValueChanged(member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target));
                    changedEvent.AddEventHandler(target, handler);
                }
            }

            public override Type ValueType { get { return member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType; } }

            public override MvxBindingMode DefaultMode { get { return handler != null ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay; } }

            public override void Set(object value)
            {
                value = MvxValueCoercion.Coerce(value, ValueType);
                if (member is PropertyInfo p) p.SetValue(target, value);
                else ((FieldInfo)member).SetValue(target, value);
            }

            public override void Dispose()
            {
                if (handler != null) changedEvent.RemoveEventHandler(target, handler);
            }
        }
    }
}
