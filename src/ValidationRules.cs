/*
 * Schedule-specific validation rule type that adds no members to ValidationRuleBase.
 */
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    public class ValidationRules : ValidationRuleBase
    {
    }
}
