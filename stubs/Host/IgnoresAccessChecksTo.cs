// Phone stand-in (host): the attribute the runtime reads to let an assembly use another's internals
// (see Device.PickedFile: the platform's part of FileResult.OpenReadAsync).
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class IgnoresAccessChecksToAttribute(string assemblyName) : Attribute
{
    public string AssemblyName { get; } = assemblyName;
}
