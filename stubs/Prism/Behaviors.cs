// Stand-in for Prism (not served): EventToCommandBehavior, which runs a command when a named event of the element it is attached to fires.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    /// <summary>A behavior whose BindingContext follows the element it is attached to.</summary>
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
            base.OnDetachingFrom(bindable);
            AssociatedObject = null;
        }

        private void OnAssociatedBindingContextChanged(object sender, EventArgs e) => BindingContext = AssociatedObject?.BindingContext;
    }

    /// <summary>
    /// Subscribes (by reflection) to the event named <see cref="EventName"/> on the element and,
    /// when it fires, executes <see cref="Command"/> if it can execute, with
    /// <see cref="CommandParameter"/> or, when that is null, the event's arguments.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: (b, o, n) => ((EventToCommandBehavior)b).OnEventNameChanged((string)o, (string)n));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            Subscribe(EventName);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unsubscribe();
            base.OnDetachingFrom(bindable);
        }

        /// <summary>Runs the command as the event would; the event handler calls this.</summary>
        protected virtual void OnEventRaised(object eventArgs)
        {
            var command = Command;
            if (command == null) return;
            var parameter = CommandParameter ?? eventArgs;
            if (command.CanExecute(parameter)) command.Execute(parameter);
        }

        private void OnEventNameChanged(string oldName, string newName)
        {
            if (AssociatedObject == null) return;
            Unsubscribe();
            Subscribe(newName);
        }

        private void Subscribe(string eventName)
        {
            if (string.IsNullOrEmpty(eventName) || AssociatedObject == null) return;
            var eventInfo = AssociatedObject.GetType().GetRuntimeEvent(eventName)
                ?? throw new ArgumentException($"EventToCommandBehavior: {AssociatedObject.GetType().Name} has no event named '{eventName}'.");

            // A handler of the event's own delegate type that passes its last argument (the event
            // args) on to OnEventRaised, whatever the delegate's signature.
            var invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression args = parameters.Length == 0
                ? (Expression)Expression.Constant(null, typeof(object))
                : Expression.Convert(parameters[parameters.Length - 1], typeof(object));
            var onEventRaised = typeof(EventToCommandBehavior).GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic);
            var body = Expression.Call(Expression.Constant(this), onEventRaised, args);
            _handler = Expression.Lambda(eventInfo.EventHandlerType, body, parameters).Compile();
            _event = eventInfo;
            eventInfo.AddEventHandler(AssociatedObject, _handler);
        }

        private void Unsubscribe()
        {
            if (_event != null && _handler != null && AssociatedObject != null)
                _event.RemoveEventHandler(AssociatedObject, _handler);
            _event = null;
            _handler = null;
        }
    }
}
