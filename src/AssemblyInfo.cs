using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Automation.EventWatcher")]
[assembly: AssemblyDescription("Service to watch and for any events and send to destination path.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Syvafen Solutions INC")]
[assembly: AssemblyProduct("Automation.EventWatcher")]
[assembly: AssemblyCopyright("Copyright © 2018")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("Automation.EventWatcher.Tests")]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("BBE3AEAA-64E4-4F21-8536-8CD0214C24AB")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
// You can specify all the values or you can default the Build and Revision Numbers 
// by using the '*'.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
