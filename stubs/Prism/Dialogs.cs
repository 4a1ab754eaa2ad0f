// Stand-in for Prism.Wpf dialogs (Prism.Services.Dialogs: IDialogService, DialogService, DialogWindow,
// IDialogAware, parameters and results), not served by any registry here. The service opens the view
// registered with RegisterDialog in a DialogWindow whose DataContext is the view's view model, styled
// by Dialog.WindowStyle when the view sets it.
using System.Windows;
using System.Windows.Data;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs;

public enum ButtonResult
{
    None,
    OK,
    Cancel,
    Yes,
    No,
    Abort,
}

public interface IDialogParameters
{
    void Add(string key, object value);

    T GetValue<T>(string key);
}

public class DialogParameters : ParametersBase, IDialogParameters { }

public interface IDialogResult
{
    ButtonResult Result { get; }

    IDialogParameters Parameters { get; }
}

public class DialogResult : IDialogResult
{
    public DialogResult() { }

    public DialogResult(ButtonResult result) => Result = result;

    public DialogResult(ButtonResult result, IDialogParameters parameters) : this(result) => Parameters = parameters;

    public ButtonResult Result { get; }

    public IDialogParameters Parameters { get; } = new DialogParameters();
}

public interface IDialogAware
{
    string Title { get; }

    /// <summary>Raised by the view model to close its dialog with that result.</summary>
    event Action<IDialogResult> RequestClose;

    bool CanCloseDialog();

    void OnDialogClosed();

    void OnDialogOpened(IDialogParameters parameters);
}

public interface IDialogService
{
    /// <summary>Opens the dialog and returns at once; callback gets the result when it closes.</summary>
    void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback);

    /// <summary>Opens the dialog modally; callback has the result before this returns.</summary>
    void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
}

/// <summary>Dialog.WindowStyle set on a dialog's view styles the window that shows it.</summary>
public static class Dialog
{
    public static readonly DependencyProperty WindowStyleProperty = DependencyProperty.RegisterAttached(
        "WindowStyle", typeof(Style), typeof(Dialog), new PropertyMetadata(null));

    public static Style GetWindowStyle(DependencyObject obj) => (Style)obj.GetValue(WindowStyleProperty);

    public static void SetWindowStyle(DependencyObject obj, Style value) => obj.SetValue(WindowStyleProperty, value);
}

public class DialogWindow : Window
{
    public DialogWindow()
    {
        SizeToContent = SizeToContent.WidthAndHeight;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        ShowInTaskbar = false;
        SetBinding(TitleProperty, new Binding(nameof(IDialogAware.Title)));
    }
}

public class DialogService : IDialogService
{
    private readonly UnityContainerExtension _container;

    internal DialogService(UnityContainerExtension container) => _container = container;

    public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback) => Open(name, parameters, callback, false);

    public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback) => Open(name, parameters, callback, true);

    private void Open(string name, IDialogParameters parameters, Action<IDialogResult> callback, bool modal)
    {
        if (!_container.Views.TryGetValue(name, out var viewType))
            throw new InvalidOperationException($"No dialog is registered under the name '{name}'.");
        // The window is made first: views built inside the dialog look for it among the application's windows.
        var window = new DialogWindow();
        var view = (FrameworkElement)_container.Resolve(viewType);
        ViewModelLocator.AutoWireIfUnset(view);
        var dialog = view.DataContext as IDialogAware
            ?? throw new InvalidOperationException($"The view model of dialog '{name}' does not implement IDialogAware.");
        // As in the library, the view model is opened before the window gets it as DataContext.
        dialog.OnDialogOpened(parameters ?? new DialogParameters());
        window.DataContext = dialog;
        window.Content = view;
        if (Dialog.GetWindowStyle(view) is { } style) window.Style = style;
        var owner = Application.Current.MainWindow;
        if (owner != null && owner != window && owner.IsVisible) window.Owner = owner;

        IDialogResult result = null;
        void OnRequestClose(IDialogResult requested)
        {
            result = requested;
            window.Close();
        }
        dialog.RequestClose += OnRequestClose;
        window.Closing += (_, e) => e.Cancel = !dialog.CanCloseDialog();
        window.Closed += (_, _) =>
        {
            dialog.RequestClose -= OnRequestClose;
            dialog.OnDialogClosed();
            window.Content = null;
            callback?.Invoke(result ?? new DialogResult());
        };

        if (modal) window.ShowDialog();
        else window.Show();
    }
}
