using System.Reflection;

[assembly: AssemblyTitle("NortaZo.TC.Storage")]
[assembly: AssemblyCompany("TORDAVEX Controls")]
[assembly: AssemblyProduct("TotalControl")]
[assembly: AssemblyVersion("4.5.2.12")]
[assembly: AssemblyFileVersion("4.5.2.12")]
