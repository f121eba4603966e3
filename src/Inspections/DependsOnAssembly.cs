/*
 * Checks whether the assembly holding a function references any of a given list of host
 * application assemblies. It loads that assembly through the supplied loader from the function's
 * resolved path, reads the assembly references of its main module, and passes on the first
 * reference whose name contains one of the listed strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using GenerativeDesign.AssemblyInspector.Interfaces;

namespace GenerativeDesign.AssemblyInspector.Inspections
{
    public class DependsOnAssembly : IAssemblyInspection
    {
        private readonly FunctionDetails details;
        private readonly ICollection<string> hostApplicationDependencies;

        public DependsOnAssembly(FunctionDetails functionDetails, ICollection<string> hostDependenciesList)
        {
            details = functionDetails;
            hostApplicationDependencies = hostDependenciesList;
        }

        public bool Check(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            AssemblyDefinition assemblyDefinition = GetAssembly(assemblyDefinitionLoader);
            
            if (assemblyDefinition is null)
            {
                return false;
            }

            List<AssemblyNameReference> referencedAssemblies = assemblyDefinition.GetReferencedAssemblies();
            
            if (referencedAssemblies is null)
            {
                return false;
            }

            foreach (var referencedAssembly in referencedAssemblies)
            {
                // Ordinal, case-sensitive substring match: with "DynamoCore" referenced, an entry
                // "Dynamo" passes, while "dynamo" does not.
                if (hostApplicationDependencies.Any(referencedAssembly.Name.Contains))
                {
                    return true;
                }
            } 

            return false;
        }

        private AssemblyDefinition GetAssembly(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            if (assemblyDefinitionLoader is null)
            {
                throw new ArgumentNullException(nameof(assemblyDefinitionLoader));
            }

            // A path that cannot be resolved or loaded gives null, which Check reports as a
            // failure rather than an exception; only a null loader throws.
            if (assemblyDefinitionLoader.TryLoadFromPath(details.GetAssemblyFullPath(), out AssemblyDefinition definition))
            {
                return definition;
            }

            return null;
        }
    }
}
