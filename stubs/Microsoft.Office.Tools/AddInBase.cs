// Stand-in for the Office add-in runtime's AddInBase (Microsoft.Office.Tools): the runtime comes with
// Office, which can't be had here. It runs the start sequence the generated add-in code overrides,
// hands out the host's objects from the service provider the host gives, and creates the add-in's
// ribbons when started, as Office asks for them, raising their Load once the add-in has started.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Microsoft.Office.Tools
{
    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostObject);
        void StartCaching(object hostObject, string memberName);
        void StopCaching(object hostObject, string memberName);
        bool IsCached(object hostObject, string memberName);
        bool NeedsFill(object hostObject, string memberName);
    }

    public abstract class AddInBase : ISupportInitialize, IEntryPoint
    {
        private readonly Factory m_factory;
        private IServiceProvider m_serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            m_factory = factory;
            m_serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected ICachedDataProvider DataHost { get { return GetHostItem<ICachedDataProvider>(typeof(ICachedDataProvider), "DataHost"); } }

        protected T GetHostItem<T>(Type type, string cookie)
        {
            return (T)m_serviceProvider?.GetService(type);
        }

        internal T HostObject<T>() { return GetHostItem<T>(typeof(T), null); }

        protected virtual void Initialize() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual void FinishInitialization() { }
        protected virtual void OnStartup() { Startup?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnShutdown() { Shutdown?.Invoke(this, EventArgs.Empty); }

        public virtual void BeginInit() { }
        public virtual void EndInit() { }

        void IEntryPoint.Initialize(IServiceProvider hostContext)
        {
            m_serviceProvider = hostContext ?? m_serviceProvider;
            Initialize();
            foreach (Type type in RibbonTypes())
                Activator.CreateInstance(type);
        }

        void IEntryPoint.InitializeDataBindings() { InitializeDataBindings(); }

        void IEntryPoint.FinishInitialization()
        {
            FinishInitialization();
            foreach (RibbonBase ribbon in m_factory.GetRibbonFactory().Ribbons)
                ribbon.RaiseLoad();
        }

        void IEntryPoint.OnShutdown()
        {
            OnShutdown();
            foreach (RibbonBase ribbon in m_factory.GetRibbonFactory().Ribbons.ToList())
                ribbon.RaiseClose();
        }

        // The add-in's ribbons: the ribbon classes of its assembly.
        private Type[] RibbonTypes()
        {
            Type[] types;
            try
            {
                types = GetType().Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => typeof(RibbonBase).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToArray();
        }
    }
}
