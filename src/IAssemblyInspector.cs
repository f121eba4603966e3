/*
 * Runs an inspection against the assemblies its loader provides.
 */
namespace GenerativeDesign.AssemblyInspector
{
    public interface IAssemblyInspector
    {
        Interfaces.IAssemblyDefinitionLoader AssemblyDefinitionLoader { get; }

        bool Inspect(Interfaces.IAssemblyInspection inspection);
    }
}
