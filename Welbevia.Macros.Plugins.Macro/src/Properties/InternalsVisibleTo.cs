using System.Runtime.CompilerServices;

// The editor's model (MacroModel) is followed by the tests against the host.
[assembly: InternalsVisibleTo("Program.Tests")]
