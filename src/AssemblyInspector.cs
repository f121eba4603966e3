/*
 * Keeps the one loader it was given and hands it to every inspection it runs, so definitions that
 * the loader caches per path are shared by all of them. The result is simply the inspection's own
 * Check value.
 */
using GenerativeDesign.AssemblyInspector.Interfaces;

namespace GenerativeDesign.AssemblyInspector
{
    /// <summary>
    /// Runs each inspection against the loader it was given.
    /// </summary>
    public class AssemblyInspector : IAssemblyInspector
    {
        public AssemblyInspector(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            AssemblyDefinitionLoader = assemblyDefinitionLoader;
        }

        public IAssemblyDefinitionLoader AssemblyDefinitionLoader { get; }

        public bool Inspect(IAssemblyInspection inspection)
        {
            return inspection.Check(AssemblyDefinitionLoader);
        }
    }
}
