// Stand-in for the maker's libraries: lets the library and its tests override and reach the
// internal members of the stand-in base classes (e.g. ComponentDispose, OnAfterScriptRendered).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Schedule")]
[assembly: InternalsVisibleTo("Tests")]
