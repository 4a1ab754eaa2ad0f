// Stand-in for Notification.Wpf (Notification.Wpf: NotificationManager, NotificationContent,
// NotificationType), not served by any registry here. A notification goes to the NotificationArea
// with the given name, or else to a small topmost window at the bottom right of the screen.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Notification.Wpf.Controls;

namespace Notification.Wpf;

public enum NotificationType
{
    Error,
}

public class NotificationContent
{
    public string Title { get; set; }

    public string Message { get; set; }

    public NotificationType Type { get; set; }
}

public class NotificationManager
{
    private static Window _screenWindow;

    /// <summary>
    /// Shows content (an element, or a NotificationContent drawn as a card) until expirationTime has
    /// passed (never, when it is too long for a timer, such as TimeSpan.MaxValue) or it is closed.
    /// onClose runs once when it closes. Each notification has a close button at its top right.
    /// </summary>
    public void Show(object content, string areaName = "", TimeSpan? expirationTime = null, Action onClose = null)
    {
        var area = NotificationArea.Find(areaName) ?? ScreenArea();
        var body = content is NotificationContent card ? Card(card) : content as UIElement ?? new ContentPresenter { Content = content };
        var closeButton = new Button { Content = "×", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
        Controls.Notification.SetCloseOnClick(closeButton, true);
        var notification = new Controls.Notification { Content = new Grid { Children = { body, closeButton } } };
        notification.Show(area, expirationTime, onClose);
    }

    /// <summary>Error is the only type, drawn with a red bar.</summary>
    private static UIElement Card(NotificationContent content) => new Border
    {
        Width = 320,
        Padding = new Thickness(12),
        Background = Brushes.White,
        BorderBrush = Brushes.Firebrick,
        BorderThickness = new Thickness(4, 0, 0, 0),
        Child = new StackPanel
        {
            Children =
            {
                new TextBlock { Text = content.Title, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap },
                new TextBlock { Text = content.Message, TextWrapping = TextWrapping.Wrap },
            },
        },
    };

    /// <summary>The screen window lives while it holds notifications.</summary>
    private static NotificationArea ScreenArea()
    {
        if (_screenWindow != null) return (NotificationArea)_screenWindow.Content;
        var area = new NotificationArea();
        var window = new Window
        {
            WindowStyle = WindowStyle.None,
            AllowsTransparency = true,
            Background = Brushes.Transparent,
            Topmost = true,
            ShowInTaskbar = false,
            ShowActivated = false,
            SizeToContent = SizeToContent.WidthAndHeight,
            Content = area,
        };
        window.SizeChanged += (_, _) =>
        {
            var workArea = SystemParameters.WorkArea;
            window.Left = workArea.Right - window.ActualWidth;
            window.Top = workArea.Bottom - window.ActualHeight;
        };
        area.Emptied += () =>
        {
            _screenWindow = null;
            window.Close();
        };
        _screenWindow = window;
        window.Show();
        return area;
    }
}
