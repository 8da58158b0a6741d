// Stand-in for the Office add-in runtime's entry contract (Microsoft.VisualStudio.Tools.Applications.Runtime):
// the runtime comes with Office, which can't be had here. A host starts an add-in as Office does:
// construct it with a factory and a service provider that hands out the host's objects, then call
// Initialize, InitializeDataBindings and FinishInitialization in turn; OnShutdown when it unloads.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { Index = index; }

        public int Index { get; }
    }

    public interface IEntryPoint
    {
        void Initialize(IServiceProvider hostContext);
        void InitializeDataBindings();
        void FinishInitialization();
        void OnShutdown();
    }
}
