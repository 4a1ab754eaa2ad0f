// Stand-in for Prism.Core / Prism.Unity (Prism.Ioc, Prism.Modularity, Prism.Unity.PrismApplication,
// Prism.IActiveAware), not served by any registry here. The container work is handed to Unity.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

namespace Prism
{
    /// <summary>Regions set IsActive on the view (and its view model) that they show.</summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        T Resolve<T>();
    }

    public interface IContainerRegistry
    {
        void RegisterSingleton<T>();

        /// <summary>RequestNavigate finds TView under this name.</summary>
        void RegisterForNavigation<TView>(string name);

        /// <summary>IDialogService opens TView under its type name, with a TViewModel from the container.</summary>
        void RegisterDialog<TView, TViewModel>();
    }

    internal sealed class UnityContainerExtension(IUnityContainer unity) : IContainerProvider, IContainerRegistry
    {
        /// <summary>Views opened by name: navigation targets and dialogs.</summary>
        internal readonly Dictionary<string, Type> Views = new();

        internal IUnityContainer Unity => unity;

        public T Resolve<T>() => unity.Resolve<T>();

        internal object Resolve(Type type) => unity.Resolve(type);

        public void RegisterSingleton<T>() => unity.RegisterSingleton<T>();

        public void RegisterForNavigation<TView>(string name) => Views[name] = typeof(TView);

        public void RegisterDialog<TView, TViewModel>()
        {
            Views[typeof(TView).Name] = typeof(TView);
            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
        }
    }
}

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public interface IModuleCatalog
    {
        void AddModule<T>() where T : IModule;
    }

    internal sealed class ModuleCatalog : IModuleCatalog
    {
        internal readonly List<Type> Modules = new();

        public void AddModule<T>() where T : IModule => Modules.Add(typeof(T));
    }
}

namespace Prism.Unity
{
    /// <summary>
    /// On startup: builds the Unity container with the region manager, dialog service and event
    /// aggregator, lets the application and its modules register their types, initializes the
    /// modules, then shows the shell that CreateShell returns (none when it returns null).
    /// </summary>
    public abstract class PrismApplication : Application
    {
        private UnityContainerExtension _container;

        protected IContainerProvider Container => _container;

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog) { }

        protected virtual void ConfigureViewModelLocator() => ViewModelLocator.Resolver = _container.Resolve;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _container = new UnityContainerExtension(new UnityContainer());
            // The one dialog service is resolved both as IDialogService and as DialogService.
            var dialogService = new DialogService(_container);
            _container.Unity
                .RegisterInstance<IContainerProvider>(_container)
                .RegisterInstance<IContainerRegistry>(_container)
                .RegisterInstance<IRegionManager>(new RegionManager(_container))
                .RegisterInstance<IDialogService>(dialogService)
                .RegisterInstance(dialogService)
                .RegisterInstance<IEventAggregator>(new EventAggregator());
            RegisterTypes(_container);
            ConfigureViewModelLocator();

            var catalog = new ModuleCatalog();
            ConfigureModuleCatalog(catalog);
            var modules = catalog.Modules.Select(type => (IModule)_container.Resolve(type)).ToList();
            modules.ForEach(module => module.RegisterTypes(_container));
            modules.ForEach(module => module.OnInitialized(_container));

            var shell = CreateShell();
            if (shell == null) return;
            MainWindow = shell;
            shell.Show();
        }
    }
}
