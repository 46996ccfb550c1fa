using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The check for updates compares latest.xml with this version.
[assembly: AssemblyTitle("TortaZa")]
[assembly: AssemblyCompany("Quadalor")]
[assembly: AssemblyProduct("TortaZa")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
// The example plays the host, which reaches the ribbon through Globals.
[assembly: InternalsVisibleTo("Example")]
