using System.Reflection;

[assembly: AssemblyTitle("Spire.Spreadsheet")]
[assembly: AssemblyVersion("2.2.8.4020")]
