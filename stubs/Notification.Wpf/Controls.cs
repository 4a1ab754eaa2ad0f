// Stand-in for Notification.Wpf (Notification.Wpf.Controls: Notification, NotificationArea), not served
// by any registry here. A NotificationArea stacks notifications at its bottom right; a button marked
// Notification.CloseOnClick closes the notification it sits in.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Notification.Wpf.Controls;

public class NotificationArea : StackPanel
{
    private static readonly List<NotificationArea> Shown = new();

    public NotificationArea()
    {
        VerticalAlignment = VerticalAlignment.Bottom;
        HorizontalAlignment = HorizontalAlignment.Right;
        Loaded += (_, _) => Shown.Add(this);
        Unloaded += (_, _) => Shown.Remove(this);
    }

    internal event Action Emptied;

    /// <summary>The loaded area with that x:Name, if any.</summary>
    internal static NotificationArea Find(string name)
        => string.IsNullOrEmpty(name) ? null : Shown.LastOrDefault(area => area.Name == name);

    internal void Remove(Notification notification)
    {
        Children.Remove(notification);
        if (Children.Count == 0) Emptied?.Invoke();
    }
}

public class Notification : ContentControl
{
    public static readonly DependencyProperty CloseOnClickProperty = DependencyProperty.RegisterAttached(
        "CloseOnClick", typeof(bool), typeof(Notification), new PropertyMetadata(false, OnCloseOnClickChanged));

    public static void SetCloseOnClick(DependencyObject element, bool value) => element.SetValue(CloseOnClickProperty, value);

    private DispatcherTimer _timer;
    private Action _onClose;

    public Notification() => Margin = new Thickness(8);

    internal void Show(NotificationArea area, TimeSpan? expirationTime, Action onClose)
    {
        _onClose = onClose;
        area.Children.Add(this);
        if (expirationTime is { } time && time.TotalMilliseconds < int.MaxValue)
        {
            _timer = new DispatcherTimer { Interval = time };
            _timer.Tick += (_, _) => Close();
            _timer.Start();
        }
    }

    internal void Close()
    {
        _timer?.Stop();
        if (Parent is not NotificationArea area) return;
        area.Remove(this);
        _onClose?.Invoke();
    }

    private static void OnCloseOnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ButtonBase button) return;
        button.Click -= CloseOwner;
        if ((bool)e.NewValue) button.Click += CloseOwner;
    }

    private static void CloseOwner(object sender, RoutedEventArgs e)
    {
        var element = (DependencyObject)sender;
        while (element != null && element is not Notification) element = LogicalTreeHelper.GetParent(element);
        (element as Notification)?.Close();
    }
}
