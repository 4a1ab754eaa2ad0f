// Stand-in for Prism.Wpf regions (Prism.Regions: IRegionManager, RegionManager, navigation, journal),
// not served by any registry here. A region holds views by name; a ContentControl marked with
// RegionManager.RegionName shows its active view. A view is found by its type's name.
using System.Windows;
using System.Windows.Controls;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Regions;

public interface INavigationAware
{
    void OnNavigatedTo(NavigationContext navigationContext);

    bool IsNavigationTarget(NavigationContext navigationContext);

    void OnNavigatedFrom(NavigationContext navigationContext);
}

/// <summary>A view (or view model) whose KeepAlive is false leaves its region once navigated away from.</summary>
public interface IRegionMemberLifetime
{
    bool KeepAlive { get; }
}

/// <summary>A view (or view model) that returns false is not kept for GoBack.</summary>
public interface IJournalAware
{
    bool PersistInHistory();
}

public class NavigationParameters : ParametersBase { }

public class NavigationContext
{
    internal NavigationContext(RegionNavigationService navigationService, NavigationParameters parameters)
    {
        NavigationService = navigationService;
        Parameters = parameters;
    }

    public RegionNavigationService NavigationService { get; }

    public NavigationParameters Parameters { get; }
}

public class NavigationResult
{
    internal NavigationResult(NavigationContext context) => Context = context;

    public NavigationContext Context { get; }
}

public interface IRegionManager
{
    RegionCollection Regions { get; }

    void RegisterViewWithRegion(string regionName, Type viewType);

    NavigationResult RequestNavigate(string regionName, string source, NavigationParameters navigationParameters = null);

    NavigationResult RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
}

public class RegionManager : IRegionManager
{
    public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
        "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

    public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

    public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

    /// <summary>The application's region manager; hosts marked in XAML join its regions.</summary>
    private static RegionManager _current;

    private readonly UnityContainerExtension _container;
    private readonly Dictionary<string, List<Type>> _registered = new();

    internal RegionManager(UnityContainerExtension container)
    {
        _container = container;
        Regions = new RegionCollection(this);
        _current = this;
    }

    public RegionCollection Regions { get; }

    /// <summary>The view is created in the region when the region comes to be, or now if it already is.</summary>
    public void RegisterViewWithRegion(string regionName, Type viewType)
    {
        if (!_registered.TryGetValue(regionName, out var types)) _registered[regionName] = types = new();
        types.Add(viewType);
        Regions.Find(regionName)?.Add(CreateView(viewType));
    }

    public NavigationResult RequestNavigate(string regionName, string source, NavigationParameters navigationParameters = null)
        => Regions[regionName].NavigationService.RequestNavigate(source, navigationParameters);

    public NavigationResult RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
    {
        var result = RequestNavigate(regionName, source, navigationParameters);
        navigationCallback?.Invoke(result);
        return result;
    }

    internal void Fill(Region region)
    {
        if (_registered.TryGetValue(region.Name, out var types))
            foreach (var type in types.ToList()) region.Add(CreateView(type));
    }

    internal object CreateView(string name)
    {
        if (!_container.Views.TryGetValue(name, out var type))
            type = _registered.Values.SelectMany(types => types).FirstOrDefault(t => t.Name == name)
                ?? throw new InvalidOperationException($"No view is registered under the name '{name}'.");
        return CreateView(type);
    }

    private object CreateView(Type type)
    {
        var view = _container.Resolve(type);
        if (view is FrameworkElement element) ViewModelLocator.AutoWireIfUnset(element);
        return view;
    }

    /// <summary>The host joins its region once loaded, when the window around it is there.</summary>
    private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var host = (ContentControl)d;
        if (host.IsLoaded) _current.Regions[(string)e.NewValue].Attach(host);
        else host.Loaded += OnHostLoaded;
    }

    private static void OnHostLoaded(object sender, RoutedEventArgs e)
    {
        var host = (ContentControl)sender;
        host.Loaded -= OnHostLoaded;
        _current.Regions[GetRegionName(host)].Attach(host);
    }
}

public class RegionCollection
{
    private readonly RegionManager _manager;
    private readonly Dictionary<string, Region> _regions = new();

    internal RegionCollection(RegionManager manager) => _manager = manager;

    /// <summary>A region not yet there is made, with the views registered for it.</summary>
    public Region this[string regionName]
    {
        get
        {
            if (_regions.TryGetValue(regionName, out var region)) return region;
            _regions[regionName] = region = new Region(regionName, _manager);
            _manager.Fill(region);
            return region;
        }
    }

    /// <summary>The next use of the name makes a new region with new views.</summary>
    public bool Remove(string regionName) => _regions.Remove(regionName);

    internal Region Find(string regionName) => _regions.GetValueOrDefault(regionName);
}

public class Region
{
    private readonly List<object> _views = new();
    private ContentControl _host;

    internal Region(string name, RegionManager manager)
    {
        Name = name;
        NavigationService = new RegionNavigationService(this, manager);
    }

    public string Name { get; }

    public RegionNavigationService NavigationService { get; }

    internal IReadOnlyList<object> Views => _views;

    internal object ActiveView { get; private set; }

    /// <summary>The first view added is shown.</summary>
    internal void Add(object view)
    {
        _views.Add(view);
        if (ActiveView == null) Activate(view);
    }

    internal void Activate(object view)
    {
        var previous = ActiveView;
        if (previous == view) return;
        ActiveView = view;
        if (previous != null)
        {
            foreach (var aware in Aware<IActiveAware>(previous)) aware.IsActive = false;
            if (Aware<IRegionMemberLifetime>(previous).Any(lifetime => !lifetime.KeepAlive)) _views.Remove(previous);
        }
        if (_host != null) _host.Content = view;
        foreach (var aware in Aware<IActiveAware>(view)) aware.IsActive = true;
    }

    internal void Attach(ContentControl host)
    {
        if (_host != null && _host != host) _host.Content = null;
        _host = host;
        host.Content = ActiveView;
    }

    /// <summary>The view and its view model, where they implement T.</summary>
    internal static IEnumerable<T> Aware<T>(object view)
    {
        if (view is T viewAware) yield return viewAware;
        if (view is FrameworkElement { DataContext: T modelAware } && !ReferenceEquals(modelAware, view)) yield return modelAware;
    }
}

public class RegionNavigationService
{
    private readonly Region _region;
    private readonly RegionManager _manager;

    internal RegionNavigationService(Region region, RegionManager manager)
    {
        _region = region;
        _manager = manager;
        Journal = new RegionNavigationJournal(this);
    }

    public RegionNavigationJournal Journal { get; }

    /// <summary>
    /// Shows the region's view of that type name that accepts the navigation, else a new one; the view
    /// left gets OnNavigatedFrom, the view shown OnNavigatedTo.
    /// </summary>
    internal NavigationResult RequestNavigate(string source, NavigationParameters parameters, bool fromJournal = false)
    {
        var context = new NavigationContext(this, parameters ?? new NavigationParameters());
        var view = _region.Views.FirstOrDefault(v => v.GetType().Name == source
                       && Region.Aware<INavigationAware>(v).All(aware => aware.IsNavigationTarget(context)))
                   ?? _manager.CreateView(source);
        if (_region.ActiveView is { } previous)
            foreach (var aware in Region.Aware<INavigationAware>(previous)) aware.OnNavigatedFrom(context);
        if (!_region.Views.Contains(view)) _region.Add(view);
        _region.Activate(view);
        if (!fromJournal)
            Journal.Record(source, context.Parameters, Region.Aware<IJournalAware>(view).All(aware => aware.PersistInHistory()));
        foreach (var aware in Region.Aware<INavigationAware>(view)) aware.OnNavigatedTo(context);
        return new NavigationResult(context);
    }
}

public class RegionNavigationJournal
{
    private readonly RegionNavigationService _service;
    private readonly Stack<(string Source, NavigationParameters Parameters)> _back = new();
    private (string Source, NavigationParameters Parameters, bool Persist)? _current;

    internal RegionNavigationJournal(RegionNavigationService service) => _service = service;

    internal void Record(string source, NavigationParameters parameters, bool persist)
    {
        if (_current is { Persist: true } current) _back.Push((current.Source, current.Parameters));
        _current = (source, parameters, persist);
    }

    /// <summary>Navigates again to the entry before the current one, with its parameters.</summary>
    public void GoBack()
    {
        if (_back.Count == 0) return;
        var entry = _back.Pop();
        _current = (entry.Source, entry.Parameters, true);
        _service.RequestNavigate(entry.Source, entry.Parameters, fromJournal: true);
    }
}
