// Stand-in for the maker's library: the localizer the components inject to read their UI texts.
namespace Syncfusion.Blazor
{
    public interface ISyncfusionStringLocalizer
    {
        /// <summary>Returns the text of the key, or the key itself when it is unknown.</summary>
        string GetText(string key);
    }
}
