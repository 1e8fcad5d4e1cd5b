using System.Reflection;

[assembly: AssemblyTitle("Project Designer")]
[assembly: AssemblyProduct("Project Designer")]
// AssemblyConfiguration (the edition) comes from the build's Edition property: see PAShell.csproj.
[assembly: AssemblyVersion("1.0.0.0")]
