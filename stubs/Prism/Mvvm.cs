// Stand-in for Prism.Core / Prism.Wpf (Prism.Mvvm: BindableBase, ViewModelLocator), not served by any
// registry here. Written from GalmeRen's callers: only the members they use.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Services.Dialogs")]

namespace Prism.Mvvm;

/// <summary>Raises PropertyChanged for the view models.</summary>
public abstract class BindableBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        => SetProperty(ref storage, value, null, propertyName);

    /// <summary>Stores the value and raises PropertyChanged, then onChanged, only when it differs.</summary>
    protected bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
        storage = value;
        RaisePropertyChanged(propertyName);
        onChanged?.Invoke();
        return true;
    }

    /// <summary>A null name tells the view that every property changed.</summary>
    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

/// <summary>
/// Gives a view its view model: the one registered with RegisterDialog, else by naming convention
/// (X.Views.FooView -> X.ViewModels.FooViewModel, X.Views.MainWindow -> X.ViewModels.MainWindowViewModel),
/// built by the application's container.
/// </summary>
public static class ViewModelLocator
{
    public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
        "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
        new PropertyMetadata(false, (d, e) => { if ((bool)e.NewValue) AutoWire((FrameworkElement)d, true); }));

    public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

    public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

    private static readonly Dictionary<Type, Type> Registered = new();

    /// <summary>Set by PrismApplication.ConfigureViewModelLocator to resolve from the container.</summary>
    internal static Func<Type, object> Resolver = Activator.CreateInstance;

    internal static void Register(Type viewType, Type viewModelType) => Registered[viewType] = viewModelType;

    /// <summary>Views made by regions and dialogs get their view model unless their XAML set a DataContext.</summary>
    internal static void AutoWireIfUnset(FrameworkElement view)
    {
        if (view.ReadLocalValue(FrameworkElement.DataContextProperty) == DependencyProperty.UnsetValue)
            AutoWire(view, false);
    }

    private static void AutoWire(FrameworkElement view, bool required)
    {
        var viewType = view.GetType();
        if (!Registered.TryGetValue(viewType, out var viewModelType))
        {
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            viewModelType = viewType.Assembly.GetType(name + (name.EndsWith("View") ? "Model" : "ViewModel"), required);
        }
        if (viewModelType != null) view.DataContext = Resolver(viewModelType);
    }
}
