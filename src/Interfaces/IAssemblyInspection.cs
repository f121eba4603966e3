/*
 * One pass or fail rule evaluated against assemblies from a loader.
 */
namespace GenerativeDesign.AssemblyInspector.Interfaces
{
    public interface IAssemblyInspection
    {
        bool Check(IAssemblyDefinitionLoader assemblyDefinitionLoader);
    }
}
