/*
 * Adds a placeholder to a PasswordBox through an attached string property: when non-empty text is
 * set, a PasswordChanged handler is attached that paints the placeholder as a Label inside a
 * VisualBrush background while the password is empty, and switches to a transparent background
 * once something is typed. Because the placeholder is drawn through Background, any background set
 * elsewhere is replaced.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalmeRen.Utils.Behaviors {
    /// <summary>
    /// PasswordBoxにプレースホルダを表示します。
    ///     xmlns:behavior="clr-namespace:GalmeRen.Utils.Behaviors"
    ///     behavior:PasswordPlaceHolderBehavior.PlaceHolderText="{Binding PasswordPlaceHolder}"
    /// </summary>
    public static class PasswordPlaceHolderBehavior {
        public static readonly DependencyProperty PlaceHolderTextProperty = DependencyProperty.RegisterAttached(
            "PlaceHolderText", typeof(string), typeof(PasswordPlaceHolderBehavior), new PropertyMetadata(null, _OnPlaceHolderChanged));

        private static void _OnPlaceHolderChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            if (!(sender is PasswordBox passwordBox))
                return;
            var placeHolder = e.NewValue as string;

            // Each call builds a new handler whose closure captures this placeholder text, so the
            // text painted on later edits is the value at the time the property changed.
            var passwordChanged = _CreateEventHandler(placeHolder);

            if (string.IsNullOrEmpty(placeHolder)) {
                passwordBox.PasswordChanged -= passwordChanged;
            } else {
                passwordBox.PasswordChanged += passwordChanged;

                // PasswordChanged only fires on edits, so a box that is already empty gets its
                // placeholder painted here right away.
                if (string.IsNullOrEmpty(passwordBox.Password)) {
                    passwordBox.Background = _CreateVisualBrush(placeHolder);
                }
            }
        }

        private static RoutedEventHandler _CreateEventHandler(string placeHolder) {
            return new RoutedEventHandler(
                (sender, e) => {
                    var targetPasswordBox = (PasswordBox)sender;
                    if (string.IsNullOrEmpty(targetPasswordBox.Password)) {
                        targetPasswordBox.Background = _CreateVisualBrush(placeHolder);
                    } else {
                        targetPasswordBox.Background = new SolidColorBrush(Colors.Transparent);
                    }
                });
        }

        /// <summary>
        /// FindResource looks up PlaceHolderTextColor in the application resources and throws if
        /// the key is absent; Stretch None with top-left alignment keeps the label at its natural
        /// size in the corner instead of scaling it to fill the box.
        /// </summary>
        private static VisualBrush _CreateVisualBrush(string placeHolder) {
            Label labelHint = new Label {
                Content = placeHolder,
                Padding = new Thickness(5, 1, 1, 1),
                Foreground = Application.Current.FindResource("PlaceHolderTextColor") as SolidColorBrush,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
            };
            VisualBrush visualBrush = new VisualBrush(labelHint) {
                Stretch = Stretch.None,
                TileMode = TileMode.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Top,
            };
            return visualBrush;
        }

        public static void SetPlaceHolderText(PasswordBox passwordBox, string placeHolder) {
            passwordBox.SetValue(PlaceHolderTextProperty, placeHolder);
        }

        public static string GetPlaceHolderText(PasswordBox passwordBox) {
            return passwordBox.GetValue(PlaceHolderTextProperty) as string;
        }
    }
}
