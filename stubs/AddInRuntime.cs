// Stand-in for the VSTO add-in runtime (Microsoft.Office.Tools.AddIn and the Microsoft.VisualStudio.Tools
// interfaces ThisAddIn names). A host starts an add-in with Load(application) and ends it with Unload().
using System;

namespace Microsoft.Office.Tools
{
    public class AddIn
    {
        internal object m_hostApplication;

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        public AddIn(string primaryCookie, string identifier)
        {
        }

        // No cached data: the designer code checks for null.
        protected Microsoft.VisualStudio.Tools.Applications.Runtime.ICachedDataProvider DataHost
        {
            get { return null; }
        }

        /// <summary>
        /// ItemProvider here and HostContext below give null in this stub, whereas the VSTO runtime
        /// supplies both to the add-in.
        /// </summary>
        protected Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider ItemProvider
        {
            get { return null; }
        }

        protected IServiceProvider HostContext
        {
            get { return null; }
        }

        public void Load(object hostApplication)
        {
            m_hostApplication = hostApplication;
            Initialize();
            InitializeDataBindings();
            FinishInitialization();
        }

        public void Unload()
        {
            OnShutdown();
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void InitializeDataBindings()
        {
        }

        protected virtual void FinishInitialization()
        {
            OnStartup();
        }

        protected virtual void OnStartup()
        {
            if (Startup != null)
            {
                Startup(this, EventArgs.Empty);
            }
        }

        protected virtual void OnShutdown()
        {
            if (Shutdown != null)
            {
                Shutdown(this, EventArgs.Empty);
            }
        }

        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            // Type and primaryCookie are ignored here: the stub only casts the host application
            // that Load stored, while VSTO asks the runtime's item provider for the host item they
            // name.
            return (T)m_hostApplication;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index)
        {
        }
    }

    public interface IEntryPoint
    {
    }

    public interface IHostItemProvider
    {
    }

    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }
}

namespace Microsoft.VisualStudio.Tools.Office
{
    public interface IOfficeEntryPoint
    {
    }
}
