/*
 * Identifies one function by its assembly, declaring type and member name, which the inspections
 * use to load the assembly and find the member. GetAssemblyFullPath turns the stored assembly text
 * into a loadable path, falling back to assemblies already loaded in the process.
 */
using System;
using System.IO;
using System.Linq;

namespace GenerativeDesign.AssemblyInspector
{
    public struct FunctionDetails : IEquatable<FunctionDetails>
    {
        public string Assembly { get; set; }
        public string TypeFullName { get; set; }
        public string Name { get; private set; }
        public string FullName { get; private set; }

        public FunctionDetails(string assembly, string typeFullName, string name)
        {
            Assembly = assembly;
            TypeFullName = typeFullName;
            Name = name;

            // Joins with a dot, so type "Ns.Shapes" and name "Area" give "Ns.Shapes.Area", which
            // is not Cecil's method full name format.
            FullName = typeFullName + "." + name;
        }

        public string GetAssemblyFullPath()
        {
            if (string.IsNullOrEmpty(Assembly))
            {
                return null;
            }

            string assemblyPath = Assembly;
            string assemblyFileName = Path.GetFileName(assemblyPath);
           
            // A path to an existing file is returned unchanged; otherwise, as with a missing
            // "bin/Shapes.dll", the first loaded non-dynamic assembly whose file name is
            // "shapes.dll" in any case is used, and null comes back when none matches.
            if (!File.Exists(assemblyPath) 
                && !string.IsNullOrEmpty(assemblyFileName))
            {
                // If assembly is provided but is not full path try to resolve previously loaded
                assemblyPath = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(loaded => !loaded.IsDynamic && !string.IsNullOrEmpty(loaded.Location))
                    .Where(loaded => Path.GetFileName(loaded.Location).Equals(assemblyFileName, StringComparison.InvariantCultureIgnoreCase))
                    .FirstOrDefault()?
                    .Location;
            }

            return assemblyPath;
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison of all four strings.
        /// </summary>
        public bool Equals(FunctionDetails other)
        {
            return string.Equals(Assembly, other.Assembly)
                && string.Equals(TypeFullName, other.TypeFullName)
                && string.Equals(Name, other.Name)
                && string.Equals(FullName, other.FullName);
        }
    }
}
