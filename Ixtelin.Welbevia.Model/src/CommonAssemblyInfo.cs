using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
// Information about this assembly is defined by the following attributes. 
// Change them to the values specific to your project.
[assembly: AssemblyDescription("Property of Ixtelin USA Ltd.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Ixtelin USA Ltd")]
[assembly: AssemblyProduct("Ixtelin Synapse 3.0")]
[assembly: AssemblyCopyright("Copyright ©  Ixtelin USA Ltd 2016")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]
// The following GUID is for the ID of the typelib if this project is exposed to COM.
[assembly: Guid("3af00bc0-77ba-11e5-9f42-0002a5d5c51b")]
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("$productversion$")]
