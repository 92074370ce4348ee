// Lets the project's tests (tests/005) reach the part's internal classes; the csproj makes no assembly
// attributes of its own (GenerateAssemblyInfo is off).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Enterprise.Tests")]
