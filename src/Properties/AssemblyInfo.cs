using System.Reflection;

[assembly: AssemblyTitle("Project Designer")]
[assembly: AssemblyProduct("Project Designer")]
[assembly: AssemblyConfiguration("Standard")]
[assembly: AssemblyVersion("1.0.0.0")]
