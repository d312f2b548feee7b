using System.Runtime.CompilerServices;

// The test project (tests/Gerenciador.Tests.csproj) calls the program's internal classes
// (BaseDados, CidConfig, PathsHelper, ...).
[assembly: InternalsVisibleTo("Gerenciador.Tests")]
