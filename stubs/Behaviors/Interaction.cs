// Stand-in for the part of the XAML behaviours package (Microsoft.Xaml.Behaviors.Wpf, not served here)
// that the views use: an event of an element (Loaded, ...) invoking a command of its view model.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        /// <summary>
        /// The triggers of an element, created on first use; each trigger added listens to the element.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                ((INotifyCollectionChanged)triggers).CollectionChanged += (s, e) =>
                {
                    foreach (EventTrigger trigger in e.NewItems ?? new EventTrigger[0])
                    {
                        trigger.Attach(obj);
                    }
                };
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    public class TriggerCollection : FreezableCollection<EventTrigger>
    {
    }

    public class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
    }

    /// <summary>
    /// Runs its actions when the named event of the element is raised.
    /// </summary>
    [ContentProperty("Actions")]
    public class EventTrigger : Freezable
    {
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("Actions", typeof(TriggerActionCollection), typeof(EventTrigger));

        private DependencyObject source;

        private string eventName;

        public EventTrigger()
        {
            SetValue(ActionsProperty, new TriggerActionCollection());
        }

        public string EventName
        {
            get { return eventName; }
            set
            {
                eventName = value;
                // Setting EventName again adds the new event while the old handler stays, unlike
                // the library's EventTrigger, which removes the old one; a trigger whose EventName
                // is never set stays silent here, where the library defaults to Loaded.
                Subscribe();
            }
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

        internal void Attach(DependencyObject obj)
        {
            source = obj;
            Subscribe();
        }

        private void Subscribe()
        {
            if (source == null || eventName == null)
            {
                return;
            }
            EventInfo info = source.GetType().GetEvent(eventName);
            MethodInfo handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            info.AddEventHandler(source, Delegate.CreateDelegate(info.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (TriggerAction action in Actions)
            {
                action.Invoke(e);
            }
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }

    public abstract class TriggerAction : Freezable
    {
        public abstract void Invoke(object parameter);
    }

    /// <summary>
    /// Executes Command with CommandParameter.
    /// </summary>
    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public override void Invoke(object parameter)
        {
            // The argument passed in is ignored and CommandParameter is always used; the library's
            // InvokeCommandAction can pass the event arguments instead when PassEventArgsToCommand
            // is set, which this stub lacks.
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }

        protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
    }
}
