/*
 * Declares global using directives for the Schedule namespace, alongside an empty _Imports class
 * whose Execute method does nothing.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Net.Http;
using global::Microsoft.AspNetCore.Components.Forms;
using global::Microsoft.AspNetCore.Components.Routing;
using global::Microsoft.AspNetCore.Components.Web;
using global::Microsoft.AspNetCore.Components.Web.Virtualization;
using global::Microsoft.JSInterop;
using global::Syncfusion.Blazor;
using global::Syncfusion.Blazor.Internal;
using global::Syncfusion.Blazor.Schedule;

namespace Syncfusion.Blazor.Schedule
{
    public class _Imports
    {
        protected void Execute(){}
    }
}
