using System.Reflection;

[assembly: AssemblyTitle("NortaZo.TC.Globals")]
[assembly: AssemblyCompany("TORDAVEX Controls")]
[assembly: AssemblyProduct("TotalControl")]
[assembly: AssemblyCopyright("Copyright © 2016")]
[assembly: AssemblyVersion("4.5.2.12")]
[assembly: AssemblyFileVersion("4.5.2.12")]
