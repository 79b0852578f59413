// Stand-in for the maker's library: reads named (dotted) fields of records of one type, caching the
// member lookups (through DataUtil.GetObject).
namespace Syncfusion.Blazor.Internal
{
    using System;
    using Syncfusion.Blazor.Data;

    public class ReflectionHelper<T> : IDisposable
    {
        public object GetValue(object obj, string fieldName)
        {
            return DataUtil.GetObject(fieldName, obj);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
