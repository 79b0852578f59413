// Stand-in for the maker's library: filter operators; callers lower-case the names to get the
// operator strings of a WhereFilter (e.g. "greaterthanorequals").
namespace Syncfusion.Blazor.Data
{
    public enum Operator
    {
        Equal,
        GreaterThan,
        GreaterThanOrEquals,
        LessThan,
        LessThanOrEquals,
        NotEqual,
    }
}
