// Stand-in for the maker's library: reads the English texts of the components from the embedded
// resource EnglishTexts.txt (one "key=text" per line). Unknown keys return the key.
namespace Syncfusion.Blazor
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class DefaultStringLocalizer : ISyncfusionStringLocalizer
    {
        private static readonly Lazy<Dictionary<string, string>> Texts = new Lazy<Dictionary<string, string>>(Load);

        public string GetText(string key)
        {
            if (key == null)
            {
                return string.Empty;
            }

            return Texts.Value.TryGetValue(key, out string text) ? text : key;
        }

        private static Dictionary<string, string> Load()
        {
            Dictionary<string, string> texts = new Dictionary<string, string>(StringComparer.Ordinal);
            using Stream stream = typeof(DefaultStringLocalizer).Assembly.GetManifestResourceStream("EnglishTexts.txt");
            if (stream == null)
            {
                return texts;
            }

            using StreamReader reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int index = line.IndexOf('=');
                if (index > 0 && !line.StartsWith('#'))
                {
                    texts[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }

            return texts;
        }
    }
}
