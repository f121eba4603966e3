/*
 * Combines inspections so the result passes as soon as one of them passes.
 */
using System;
using System.Collections.Generic;
using GenerativeDesign.AssemblyInspector.Interfaces;

namespace GenerativeDesign.AssemblyInspector.Inspections
{
    public class AnyOfInspection : IAssemblyInspection
    {
        private readonly ICollection<IAssemblyInspection> inspections;
        
        public AnyOfInspection(ICollection<IAssemblyInspection> inspections)
        {
            this.inspections = inspections ?? throw new ArgumentNullException(nameof(inspections));
        }

        public bool Check(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            // An empty list fails, and null entries are skipped, so a list holding only nulls
            // fails too.
            if (inspections.Count == 0)
            {
                return false;
            }

            // Checks run in collection order, and the ones after the first pass are not run.
            foreach (var inspection in inspections)
            {
                if(inspection is not null && inspection.Check(assemblyDefinitionLoader))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
