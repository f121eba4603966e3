/*
 * Cecil helpers shared by the inspections: method lookups by name across every type of an
 * assembly's main module, listing its references, telling call opcodes apart, and turning a method
 * reference into its definition. GetAsMethodDefinition relies on TryResolve, which hides
 * resolution failures so a call-graph walk can skip methods whose assembly cannot be found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using GenerativeDesign.AssemblyInspector.Extensions;

namespace GenerativeDesign.AssemblyInspector
{
    public static class InspectionExtensions
    {
        public static MethodDefinition GetMethodByFullName(this AssemblyDefinition assembly, string fullName)
        {
            if (assembly is null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            if (string.IsNullOrWhiteSpace(fullName))
            {
                throw new ArgumentException("Cannot be null or empty", nameof(fullName));
            }

            // GetTypes includes nested types; the name must be Cecil's method full name, such as
            // "System.Void Ns.Shapes::Draw(System.Int32)", matched ignoring case, and the first
            // match or null is returned.
            return assembly.MainModule.GetTypes()
                .SelectMany(t => t.Methods)
                .Where(method => method.FullName.Equals(fullName, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();
        }

        public static ICollection<MethodDefinition> GetMethodsByName(this AssemblyDefinition assembly, string name)
        {
            if (assembly is null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Cannot be null or empty", nameof(name));
            }

            // Returns every overload in every type with that simple name, or an empty list.
            return assembly.MainModule.GetTypes()
                .SelectMany(t => t.Methods)
                .Where(method => method.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                .ToList();
        }

        public static List<AssemblyNameReference> GetReferencedAssemblies(this AssemblyDefinition assembly)
        {
            if (assembly is null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            return assembly.MainModule.AssemblyReferences.ToList();
        }

        public static bool IsMethodCall(this OpCode opCode)
        {
            // Only these three opcodes count, so constructor calls made with newobj are not
            // treated as method calls.
            return opCode == OpCodes.Call
                || opCode == OpCodes.Calli
                || opCode == OpCodes.Callvirt;
        }

        public static MethodDefinition GetAsMethodDefinition(this MethodReference reference)
        {
            if (reference is MethodDefinition definition)
            {
                return definition;
            }

            MethodDefinition methodDefinition = null;
            var currentRef = reference;

            // A generic instance is replaced by the method that owns its return type and checked
            // again; any other reference is resolved, and a failed resolve, including one on a
            // null reference, ends the loop with null.
            while (methodDefinition is null)
            {
                if (currentRef is GenericInstanceMethod genericInstanceMethod)
                {
                    currentRef = genericInstanceMethod.MethodReturnType.Method as MethodReference;
                    methodDefinition = currentRef as MethodDefinition;
                }
                else if (!TryResolve(currentRef, out methodDefinition))
                {
                    break;
                }
            }

            return methodDefinition;
        }

        public static bool TryResolve(this MethodReference method, out MethodDefinition methodDefinition)
        {
            // Every exception from Resolve, such as one for a missing referenced assembly, becomes
            // false with a null definition.
            try
            {
                methodDefinition = method.Resolve();
                return methodDefinition is not null;
            }
            catch
            {
                methodDefinition = null;
                return false;
            }
        }
    }
}
