// Stand-in for the maker's library: the validation rules a host sets on an editor field
// (required, minimum/maximum length, minimum/maximum value, regular expression), each with an
// optional message. ToDictionary lists the rules that are set, for the Validator.
namespace Syncfusion.Blazor.Internal
{
    using System.Collections.Generic;

    public class ValidationRuleBase
    {
        public bool Required { get; set; }

        public string RequiredMessage { get; set; }

        public int? MinLength { get; set; }

        public string MinLengthMessage { get; set; }

        public int? MaxLength { get; set; }

        public string MaxLengthMessage { get; set; }

        public double? Min { get; set; }

        public string MinMessage { get; set; }

        public double? Max { get; set; }

        public string MaxMessage { get; set; }

        public string RegexPattern { get; set; }

        public string RegexMessage { get; set; }

        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> rules = new Dictionary<string, object>();
            if (Required)
            {
                rules[nameof(Required)] = true;
                AddMessage(rules, nameof(RequiredMessage), RequiredMessage);
            }

            if (MinLength.HasValue)
            {
                rules[nameof(MinLength)] = MinLength.Value;
                AddMessage(rules, nameof(MinLengthMessage), MinLengthMessage);
            }

            if (MaxLength.HasValue)
            {
                rules[nameof(MaxLength)] = MaxLength.Value;
                AddMessage(rules, nameof(MaxLengthMessage), MaxLengthMessage);
            }

            if (Min.HasValue)
            {
                rules[nameof(Min)] = Min.Value;
                AddMessage(rules, nameof(MinMessage), MinMessage);
            }

            if (Max.HasValue)
            {
                rules[nameof(Max)] = Max.Value;
                AddMessage(rules, nameof(MaxMessage), MaxMessage);
            }

            if (!string.IsNullOrEmpty(RegexPattern))
            {
                rules[nameof(RegexPattern)] = RegexPattern;
                AddMessage(rules, nameof(RegexMessage), RegexMessage);
            }

            return rules;
        }

        private static void AddMessage(Dictionary<string, object> rules, string key, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                rules[key] = message;
            }
        }
    }
}
