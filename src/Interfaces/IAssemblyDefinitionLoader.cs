/*
 * Loads Cecil assembly definitions from file paths, either throwing on failure or reporting it.
 */
using Mono.Cecil;

namespace GenerativeDesign.AssemblyInspector.Interfaces
{
    public interface IAssemblyDefinitionLoader
    { 
        AssemblyDefinition LoadFromPath(string assemblyPath);
        bool TryLoadFromPath(string assemblyPath, out AssemblyDefinition assemblyDefinition);
    }
}
