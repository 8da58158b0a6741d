using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("2023.1.1.0")]
