/*
 * Runs a bound command whenever the left mouse button goes down on the attached element, passing
 * that element's DataContext as the argument, so in an item template a click acts on that item's
 * data.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace GalmeRen.Utils.Behaviors {
    public class ListBoxClickBehavior : Behavior<UIElement> {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ListBoxClickBehavior));
        public ICommand Command {
            get {
                return (ICommand)GetValue(CommandProperty);
            }
            set {
                SetValue(CommandProperty, value);
            }
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ListBoxClickBehavior));
        public object CommandParameter {
            get {
                return GetValue(CommandParameterProperty);
            }
            set {
                SetValue(CommandParameterProperty, value);
            }
        }

        protected override void OnAttached() {
            base.OnAttached();
            // The tunnelling preview event lets the command see the press before the element or
            // its children handle it; the handler never sets Handled, so the control's normal
            // click and selection handling still runs.
            AssociatedObject.PreviewMouseLeftButtonDown += OnMouseButtonDown;
        }

        private void OnMouseButtonDown(object sender, RoutedEventArgs e) {
            if (Command == null)
                return;
            if (Command.CanExecute((sender as FrameworkElement).DataContext)) {
                Command.Execute((sender as FrameworkElement).DataContext);
            }
        }
    }
}
