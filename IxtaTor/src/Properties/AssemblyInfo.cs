using System.Reflection;
using System.Runtime.InteropServices;

// App.AppPath is %APPDATA%\<AssemblyCompany>\<AssemblyProduct>, read from this assembly.
[assembly: AssemblyTitle("IxtaTor")]
[assembly: AssemblyDescription("IxtaTor WPF 界面库")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Quadalor")]
[assembly: AssemblyProduct("IxtaTor")]
[assembly: AssemblyCopyright("Copyright © Quadalor")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
