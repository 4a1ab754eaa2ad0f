/*
 * Lets a bound action observe or veto typing in a TextBox: each PreviewTextInput is forwarded to
 * the Event action, and since it is the tunnelling preview event, the action can set Handled to
 * stop the text being inserted. On attach it also sets whether the IME is enabled and binds Space
 * and Shift+Space to NotACommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace GalmeRen.Utils.Behaviors {
    /// <summary>
    /// IMEモードの変更ができるPreviewTextInput
    /// </summary>
    public class PreviewTextInputBehavior : Behavior<TextBox> {
        public static readonly DependencyProperty EventProperty =
            DependencyProperty.Register(nameof(Event), typeof(Action<TextCompositionEventArgs>), typeof(PreviewTextInputBehavior));

        public static readonly DependencyProperty ImeModeEnabledProperty =
            DependencyProperty.Register(nameof(ImeModeEnabled), typeof(bool), typeof(PreviewTextInputBehavior), new PropertyMetadata(true));

        public Action<TextCompositionEventArgs> Event {
            get => (Action<TextCompositionEventArgs>)this.GetValue(EventProperty);
            set => this.SetValue(EventProperty, value);
        }

        public bool ImeModeEnabled {
            get => (bool)this.GetValue(ImeModeEnabledProperty);
            set => this.SetValue(ImeModeEnabledProperty, value);
        }

        protected override void OnAttached() {
            base.OnAttached();
            this.AssociatedObject.PreviewTextInput += this._OnPreviewTextInput;
            // NotACommand is the WPF command that is always ignored, so these bindings give both
            // Space gestures a target that does nothing.
            this.AssociatedObject.InputBindings.Add(
                new KeyBinding(ApplicationCommands.NotACommand, Key.Space, ModifierKeys.None));
            this.AssociatedObject.InputBindings.Add(
                new KeyBinding(ApplicationCommands.NotACommand, Key.Space, ModifierKeys.Shift));
            // ImeModeEnabled is read only here and defaults to true; changing the property after
            // attachment does not change the IME state.
            InputMethod.SetIsInputMethodEnabled(this.AssociatedObject, this.ImeModeEnabled);
        }

        protected override void OnDetaching() {
            this.AssociatedObject.PreviewTextInput -= this._OnPreviewTextInput;
            base.OnDetaching();
        }

        private void _OnPreviewTextInput(object sender, TextCompositionEventArgs e) {
            this.Event?.Invoke(e);
        }
    }
}
