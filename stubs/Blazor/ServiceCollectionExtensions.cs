// Stand-in for the maker's library: registers the component service and the English string
// localizer the components inject.
namespace Syncfusion.Blazor
{
    using System;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.DependencyInjection.Extensions;

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddSfBlazor(this IServiceCollection services, Action<GlobalOptions> configure = null)
        {
            GlobalOptions options = new GlobalOptions();
            configure?.Invoke(options);
            services.TryAddSingleton(options);
            services.TryAddScoped<BlazorService>();
            services.TryAddSingleton<ISyncfusionStringLocalizer, DefaultStringLocalizer>();
            return services;
        }
    }
}
