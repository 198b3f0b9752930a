/*
 * Hooks a handler, built by reflection, onto the attached view's event named EventName and passes
 * each raising of it to Command. Attaching stores the view, copies its binding context and
 * subscribes; detaching undoes these steps in reverse. Subscribe needs both a view and a non-empty
 * name, so an EventName set before attaching takes effect only when OnAttachedTo runs. Changing
 * EventName while attached removes the old handler before adding one for the new event.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.Behaviors
{
    /// <summary>
    /// Runs Command when the view raises the event named EventName, with the event's arguments as
    /// the command parameter. The behavior takes the view's binding context, so Command can be bound
    /// like any property of the view.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: OnEventNameChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private View _view;
        private EventInfo _eventInfo;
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

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            // Copying the context at attach time lets a bound Command resolve at once;
            // OnViewBindingContextChanged keeps it in step afterwards.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            // Runs after _view is set, because Subscribe returns without doing anything while
            // _view is null.
            Subscribe();
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Must come before _view is cleared, since Unsubscribe needs the view to remove the
            // handler.
            Unsubscribe();
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        private static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;
            behavior.Unsubscribe();
            behavior.Subscribe();
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _view?.BindingContext;
        }

        private void Subscribe()
        {
            if (_view == null || string.IsNullOrEmpty(EventName))
            {
                return;
            }
            // An unknown event name throws ArgumentException, both when attaching and when
            // EventName is set while attached.
            _eventInfo = _view.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{_view.GetType().Name} has no event named {EventName}.");
            var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            // Binding OnEvent to the event's own handler type relies on delegate parameter
            // variance: it works for handlers such as EventHandler<TextChangedEventArgs>, whose
            // arguments derive from EventArgs, and throws for other signatures.
            _handler = method.CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(_view, _handler);
        }

        private void Unsubscribe()
        {
            if (_view != null && _eventInfo != null)
            {
                _eventInfo.RemoveEventHandler(_view, _handler);
            }
            // Cleared even when nothing was removed, so the next Subscribe starts with no stale
            // handler.
            _eventInfo = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            // The event arguments are the parameter for both calls; a null Command, or one whose
            // CanExecute returns false, makes the event do nothing.
            if (Command?.CanExecute(eventArgs) == true)
            {
                Command.Execute(eventArgs);
            }
        }
    }
}
