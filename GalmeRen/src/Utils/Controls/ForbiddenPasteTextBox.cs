/*
 * Blocks pasting into a text box and reports each attempt instead. A handler on this instance sees
 * every routed command the box executes. It marks Paste as handled and runs DetectPastedCommand
 * with a null parameter if that command can execute. IME input is off by default for this type,
 * and right-button releases are marked handled. The handler is attached in the constructor and
 * detached only by Dispose, so owners should dispose the box when they are done with it.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GalmeRen.Utils.Controls
{
    public class ForbiddenPasteTextBox : System.Windows.Controls.TextBox, IDisposable
    {
        #region Property Definition

        public static readonly DependencyProperty DetectPastedCommandProperty
            = DependencyProperty.Register("DetectPastedCommand", typeof(ICommand), typeof(ForbiddenPasteTextBox), new PropertyMetadata(null));

        public ICommand? DetectPastedCommand
        {
            get { return (ICommand?)GetValue(DetectPastedCommandProperty); }
            set { SetValue(DetectPastedCommandProperty, value); }
        }

        #endregion Property Definition

        #region Constructor & Finalizer

        public ForbiddenPasteTextBox()
        {
            // The handler is registered on this instance, so a Paste routed to the box arrives
            // here before the built-in paste runs, whether it comes from a shortcut or a menu.
            CommandManager.AddPreviewExecutedHandler(this, _OnPreviewExecuted);
        }

        static ForbiddenPasteTextBox()
        {
            // Overrides the default to false for every instance, so IME composition is off unless
            // a box sets IsInputMethodEnabled back to true.
            InputMethod.IsInputMethodEnabledProperty.OverrideMetadata(typeof(ForbiddenPasteTextBox), new FrameworkPropertyMetadata(false));
        }

        #endregion Constructor & Finalizer

        #region Event Listener

        /// <summary>
        /// UXから貼り付けを実行しようとした際に制約を判定します
        /// </summary>
        private void _OnPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // ペーストでない場合は何もしない。
            if (e.Command != ApplicationCommands.Paste)
            {
                return;
            }

            // デフォルトのペーストを実行しない。
            e.Handled = true;

            // If the command is null or CanExecute returns false, the paste is dropped and nothing
            // else happens.
            if (DetectPastedCommand?.CanExecute(null) ?? false)
            {
                DetectPastedCommand.Execute(null);
            }
        }

        #endregion Event Listener

        #region protected Method Override

        protected override void OnPreviewMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #endregion protected Method Override

        #region IDisposable Support

        public void Dispose()
        {
            CommandManager.RemovePreviewExecutedHandler(this, _OnPreviewExecuted);
        }

        #endregion IDisposable Support
    }
}
