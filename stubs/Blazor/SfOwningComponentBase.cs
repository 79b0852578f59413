// Stand-in for the maker's library: the base class of the library's settings-only child
// components. A plain component that is disposed through Dispose(bool).
namespace Syncfusion.Blazor
{
    using System;
    using Microsoft.AspNetCore.Components;

    public abstract class SfOwningComponentBase : ComponentBase, IDisposable
    {
        protected bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(true);
                IsDisposed = true;
            }

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
