using System.Runtime.CompilerServices;

// The csproj's InternalsVisibleTo item is not emitted while GenerateAssemblyInfo is off.
[assembly: InternalsVisibleTo("Tests")]
