using System.Runtime.CompilerServices;
using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]

[assembly: InternalsVisibleTo("IXDELIO.Revit.Addin.Tests")]
[assembly: InternalsVisibleTo("IXDELIO.Revit.Addin.Export.Tests")]
[assembly: InternalsVisibleTo("IXDELIO.Revit.Addin.Jobs.Tests")]
[assembly: InternalsVisibleTo("IXDELIO.Revit.Addin.Settings.Tests")]
