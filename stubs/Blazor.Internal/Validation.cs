// Stand-in for the maker's library: field validation. Validator.TryValidate applies the rules of a
// ValidationContext (a ValidationRuleBase or its ToDictionary form) to a value and fills the
// ValidationResult with IsValid and the message of the first rule that fails.
namespace Syncfusion.Blazor.Internal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    public class ValidationContext
    {
        public string FieldName { get; set; }

        /// <summary>A ValidationRuleBase or a rule-name → value dictionary.</summary>
        public object ValidationRules { get; set; }
    }

    public class ValidationResult
    {
        public string FieldName { get; set; }

        public string Message { get; set; }

        public bool IsValid { get; set; } = true;
    }

    public class Validator
    {
        public void TryValidate(object value, Type propertyType, ref ValidationContext context, ref ValidationResult result)
        {
            result ??= new ValidationResult();
            result.FieldName ??= context?.FieldName;
            result.IsValid = true;
            result.Message = null;
            IDictionary<string, object> rules = context?.ValidationRules switch
            {
                ValidationRuleBase ruleBase => ruleBase.ToDictionary(),
                IDictionary<string, object> dictionary => dictionary,
                _ => null,
            };
            if (rules == null || rules.Count == 0)
            {
                return;
            }

            rules = new Dictionary<string, object>(rules, StringComparer.OrdinalIgnoreCase);
            string text = value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture);
            bool isEmpty = string.IsNullOrWhiteSpace(text) || (value is ICollection collection && collection.Count == 0);
            if (IsTrue(rules, "Required") && isEmpty)
            {
                Fail(result, rules, "RequiredMessage", "This field is required.");
                return;
            }

            if (isEmpty)
            {
                return;
            }

            if (TryGetNumber(rules, "MinLength", out double minLength) && text.Length < minLength)
            {
                Fail(result, rules, "MinLengthMessage", string.Format(CultureInfo.CurrentCulture, "Please enter at least {0} characters.", minLength));
                return;
            }

            if (TryGetNumber(rules, "MaxLength", out double maxLength) && text.Length > maxLength)
            {
                Fail(result, rules, "MaxLengthMessage", string.Format(CultureInfo.CurrentCulture, "Please enter no more than {0} characters.", maxLength));
                return;
            }

            bool isNumber = double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double number);
            if (TryGetNumber(rules, "Min", out double min) && isNumber && number < min)
            {
                Fail(result, rules, "MinMessage", string.Format(CultureInfo.CurrentCulture, "Please enter a value greater than or equal to {0}.", min));
                return;
            }

            if (TryGetNumber(rules, "Max", out double max) && isNumber && number > max)
            {
                Fail(result, rules, "MaxMessage", string.Format(CultureInfo.CurrentCulture, "Please enter a value less than or equal to {0}.", max));
                return;
            }

            if (rules.TryGetValue("RegexPattern", out object pattern) && pattern is string regex && !Regex.IsMatch(text, regex))
            {
                Fail(result, rules, "RegexMessage", "Please enter a valid value.");
            }
        }

        private static void Fail(ValidationResult result, IDictionary<string, object> rules, string messageKey, string defaultMessage)
        {
            result.IsValid = false;
            result.Message = rules.TryGetValue(messageKey, out object message) && message is string text && text.Length > 0 ? text : defaultMessage;
        }

        private static bool IsTrue(IDictionary<string, object> rules, string key)
        {
            return rules.TryGetValue(key, out object value) && value is bool flag && flag;
        }

        private static bool TryGetNumber(IDictionary<string, object> rules, string key, out double number)
        {
            number = 0;
            return rules.TryGetValue(key, out object value) && value != null
                && double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
