using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("UpdateLib")]
[assembly: AssemblyDescription("Update Manager library")]
[assembly: AssemblyCopyright("Copyright (C) CaltaTor")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("UpdateManager")]
[assembly: InternalsVisibleTo("UpdateManagerUpdater")]
[assembly: InternalsVisibleTo("UpdateLib.Tests")]
