/*
 * Combines inspections so the result passes only when every one of them passes.
 */
using System;
using System.Collections.Generic;
using GenerativeDesign.AssemblyInspector.Interfaces;

namespace GenerativeDesign.AssemblyInspector.Inspections
{
    public class AllOfInspection : IAssemblyInspection
    {
        private readonly ICollection<IAssemblyInspection> inspections;
        
        public AllOfInspection(ICollection<IAssemblyInspection> inspections)
        {
            this.inspections = inspections ?? throw new ArgumentNullException(nameof(inspections));
        }

        public bool Check(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            // An empty list fails rather than passing vacuously, and a null entry counts as a
            // failure.
            if(inspections.Count == 0)
            {
                return false;
            }

            // Checks run in collection order, and the ones after the first failure are not run.
            foreach (var inspection in inspections)
            {
                if (inspection is null || !inspection.Check(assemblyDefinitionLoader))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
