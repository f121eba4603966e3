/*
 * Runs three inspections of one function named on the command line, then an all-of and an any-of
 * combination of them, through one inspector, and prints each result next to the inspection's type
 * name. When the first argument is an existing path, that file is loaded into the process before
 * any inspection runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GenerativeDesign.AssemblyInspector.Inspections;
using GenerativeDesign.AssemblyInspector.Interfaces;
using GenerativeDesign.AssemblyInspector.Loaders;
using GenerativeDesign.AssemblyInspector.Resolvers;

namespace GenerativeDesign.AssemblyInspector.Example
{
    /// <summary>
    /// Inspects one function as its host would, and prints whether each inspection passes.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly five arguments are required. Any other count prints the usage and returns 1
            // without inspecting.
            if (args.Length != 5)
            {
                Console.Error.WriteLine("Usage: <assembly path or file name> <type full name> <function name> <host dependency> <Type.Method>");
                return 1;
            }

            // The host has loaded a node's library before it inspects it.
            if (File.Exists(args[0]))
            {
                Assembly.LoadFrom(args[0]);
            }

            var details = new FunctionDetails(args[0], args[1], args[2]);
            // The last dot splits the fifth argument: "Samples.Target" gives type "Samples" and
            // method "Target", and "A.B.C" gives type "A.B" and method "C".
            int lastDot = args[4].LastIndexOf('.');
            IAssemblyInspection[] inspections =
            {
                new DependsOnAssembly(details, new[] { args[3] }),
                new UsesMethodInspection(details, args[4].Substring(0, lastDot), args[4].Substring(lastDot + 1)),
                new ReturnsValidOutputType(details, new ExampleNode())
            };
            var inspector = new AssemblyInspector(new AssemblyDefinitionLoader(new RuntimeAssemblyResolver()));

            // Both combined inspections wrap the same three-element array, so each single check
            // runs again inside them, and five lines are printed.
            foreach (var inspection in inspections.Append(new AllOfInspection(inspections)).Append(new AnyOfInspection(inspections)))
            {
                Console.WriteLine($"{inspection.GetType().Name}: {inspector.Inspect(inspection)}");
            }

            return 0;
        }
    }
}
