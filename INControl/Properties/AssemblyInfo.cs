using System.Reflection;

// Version 3.1.2 as in DormeFen/BuildInfo.cs (MAJOR_VERSION, MINOR_VERSION, BUILD_NUMBER).
[assembly: AssemblyTitle("IN Control")]
[assembly: AssemblyProduct("IN Control")]
[assembly: AssemblyVersion("3.1.2.0")]
[assembly: AssemblyFileVersion("3.1.2.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("INControl.Tests")]
