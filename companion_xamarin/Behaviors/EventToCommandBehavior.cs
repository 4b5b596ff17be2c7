/*
 * Runs a bound command when the named event of the attached view fires, passing the event
 * arguments through Converter when one is set.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace companion_xamarin.Behaviors
{
    public class EventToCommandBehavior : BehaviorBase<View>
    {
        /// <summary>
        /// These are bindable properties, so XAML can bind the event name, the command and the
        /// converter.
        /// </summary>
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty ConverterProperty = BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        Delegate handler;
        EventInfo eventInfo;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public IValueConverter Converter { get => (IValueConverter)GetValue(ConverterProperty); set => SetValue(ConverterProperty, value); }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // EventName must name a public event of the view's runtime type by the time the
            // behaviour is attached. The lookup runs only once, here.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            // OnEvent takes (object, object), so it can be bound to handler types whose sender and
            // arguments are reference types.
            handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // The null-conditional covers a detach when attaching never found the event.
            eventInfo?.RemoveEventHandler(bindable, handler);
            base.OnDetachingFrom(bindable);
        }

        void OnEvent(object sender, object eventArgs)
        {
            // The converter receives the raw event arguments. For example,
            // SelectedItemEventArgsToSelectedItemConverter turns an ItemTappedEventArgs into the
            // tapped item.
            var parameter = Converter != null ? Converter.Convert(eventArgs, typeof(object), null, null) : eventArgs;
            // The command is read again on every event, so a binding that changes it takes effect
            // straight away.
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
