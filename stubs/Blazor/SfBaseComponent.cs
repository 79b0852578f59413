// Stand-in for the maker's library: the base class of the library's components. It tracks
// parameter changes (PropertyChanges / NotifyPropertyChanges), records the parameters a host set
// directly, calls the browser through IJSRuntime (tolerating a page without script), hands out a
// DotNetObjectReference for the script's callbacks, and after the first render sets IsRendered and
// calls OnAfterScriptRendered once. Dispose runs ComponentDispose.
namespace Syncfusion.Blazor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Internal;

    public abstract class SfBaseComponent : ComponentBase, IDisposable
    {
        private DotNetObjectReference<object> dotnetObjectReference;
        private bool isDisposed;

        [Inject]
        public IJSRuntime JSRuntime { get; set; }

        [Inject]
        public BlazorService SyncfusionService { get; set; }

        /// <summary>Set in WebAssembly, where the JS runtime runs in process.</summary>
        protected IJSInProcessRuntime RuntimeService => JSRuntime as IJSInProcessRuntime;

        /// <summary>Changed property name → new value, collected by NotifyPropertyChanges and by children.</summary>
        public Dictionary<string, object> PropertyChanges { get; } = new Dictionary<string, object>();

        /// <summary>Parameters the host set directly (name → value), kept current by the callers.</summary>
        public Dictionary<string, object> DirectParameters { get; set; } = new Dictionary<string, object>();

        /// <summary>Names of the parameters the host set directly.</summary>
        internal List<string> directParamKeys => DirectParameters.Keys.ToList();

        public SfScriptModules ScriptModules { get; set; }

        public bool IsRendered { get; protected internal set; }

        /// <summary>Per-instance id the script keys its state on.</summary>
        internal string dataId = "sf-" + Guid.NewGuid().ToString("N");

        public DotNetObjectReference<object> DotnetObjectReference
        {
            get
            {
                dotnetObjectReference ??= DotNetObjectReference.Create<object>(this);
                return dotnetObjectReference;
            }
        }

        public override Task SetParametersAsync(ParameterView parameters)
        {
            foreach (ParameterValue parameter in parameters)
            {
                if (!parameter.Cascading)
                {
                    DirectParameters[parameter.Name] = parameter.Value;
                }
            }

            return base.SetParametersAsync(parameters);
        }

        protected T NotifyPropertyChanges<T>(string propertyName, T publicValue, T privateValue)
        {
            if (!SfBaseUtils.Equals(publicValue, privateValue))
            {
                PropertyChanges[propertyName] = publicValue;
            }

            return publicValue;
        }

        /// <summary>The library's script is loaded by the host page, so there is nothing to load here.</summary>
        protected Task ScriptModuleLoadingAsync()
        {
            return Task.CompletedTask;
        }

        public async Task InvokeMethod(string methodName, params object[] args)
        {
            if (JSRuntime == null)
            {
                return;
            }

            try
            {
                await JSRuntime.InvokeVoidAsync(methodName, args).ConfigureAwait(true);
            }
            catch (Exception ex) when (SfBaseUtils.IsUnavailableScript(ex))
            {
                // No script on the page (prerender, tests, closed circuit).
            }
        }

        public async Task<T> InvokeMethod<T>(string methodName, bool isObjectReturnType, params object[] args)
        {
            return await SfBaseUtils.InvokeMethod<T>(JSRuntime, methodName, args).ConfigureAwait(true);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender).ConfigureAwait(true);
            if (firstRender && !IsRendered && !isDisposed)
            {
                IsRendered = true;
                await OnAfterScriptRendered().ConfigureAwait(true);
            }
        }

        /// <summary>Called once, after the first render.</summary>
        internal virtual Task OnAfterScriptRendered()
        {
            return Task.CompletedTask;
        }

        /// <summary>Releases what the script holds for this instance.</summary>
        protected async Task WindowInstanceDispose(string id)
        {
            await InvokeMethod("sfBlazor.disposeWindowInstance", id).ConfigureAwait(true);
            dotnetObjectReference?.Dispose();
            dotnetObjectReference = null;
        }

        internal virtual void ComponentDispose()
        {
            dotnetObjectReference?.Dispose();
            dotnetObjectReference = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !isDisposed)
            {
                isDisposed = true;
                ComponentDispose();
            }
        }
    }
}
