/*
 * Checks whether a function, directly or through any chain of calls, reaches a method with a given
 * declaring type name and method name. It loads the function's assembly and picks the function's
 * method definition. It then walks the call graph breadth first, reading call instructions from
 * each method body and resolving references into other assemblies where the resolver allows, until
 * the target is found or no unvisited calls remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using GenerativeDesign.AssemblyInspector.Extensions;
using GenerativeDesign.AssemblyInspector.Interfaces;

namespace GenerativeDesign.AssemblyInspector.Inspections
{
    public class UsesMethodInspection : IAssemblyInspection
    {
        private readonly FunctionDetails inputMethod;
        private readonly string typeName;
        private readonly string methodName;
        
        public UsesMethodInspection(FunctionDetails inputMethod, string typeName, string methodName)
        {
            if (string.IsNullOrWhiteSpace(methodName))
            {
                throw new ArgumentException("Cannot be null or empty", nameof(methodName));
            }

            this.methodName = methodName;
            this.inputMethod = inputMethod;
            this.typeName = typeName;
        }

        public AssemblyDefinition GetAssembly(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            if (assemblyDefinitionLoader is null)
            {
                throw new ArgumentNullException(nameof(assemblyDefinitionLoader));
            }

            if (assemblyDefinitionLoader.TryLoadFromPath(inputMethod.GetAssemblyFullPath(), out AssemblyDefinition definition))
            {
                return definition;
            }

            return null;
        }

        public MethodDefinition GetInput(AssemblyDefinition assemblyDefinition)
        {
            if (assemblyDefinition is null)
            {
                return null;
            }

            TypeDefinition typeDefinition = assemblyDefinition.MainModule.GetType(inputMethod.TypeFullName);
            if (typeDefinition is null)
            {
                return null;
            }

            // Only the first method with this name, ignoring case, is taken, so other overloads
            // are not searched.
            return typeDefinition.Methods
                .FirstOrDefault(method => method.Name.EqualsIgnoreCase(inputMethod.Name));
        }

        public bool Check(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            AssemblyDefinition assemblyDefinition = GetAssembly(assemblyDefinitionLoader);
            
            if (assemblyDefinition is null)
            {
                return false;
            }

            MethodDefinition definition = GetInput(assemblyDefinition);

            if (definition is null)
            {
                return false;
            }

            Queue<MethodReference> callsToCheck = new Queue<MethodReference>();
            // The visited set and the pending queue keep a method from being queued twice, so
            // recursive or mutual calls do not loop.
            HashSet<MethodReference> checkedCalls = new HashSet<MethodReference>();

            callsToCheck.Enqueue(definition);

            while (callsToCheck.Count > 0)
            {
                MethodReference caller = callsToCheck.Dequeue();
                checkedCalls.Add(caller);

                // Matches the simple type name without namespace, ignoring case, so "Math" and
                // "Max" match a call to Max on any type named Math; the starting function itself
                // can match.
                if (caller.DeclaringType.Name.EqualsIgnoreCase(typeName)
                    && caller.Name.EqualsIgnoreCase(methodName))
                {
                    return true;
                }

                var definitionToCheck = caller.GetAsMethodDefinition();
                // Methods that cannot be resolved, and abstract or external ones without a body,
                // are leaves of the walk.
                if (definitionToCheck is null || !definitionToCheck.HasBody)
                {
                    continue;
                }

                // The operand type test keeps method references only, so a calli, whose operand is
                // a call-site signature, adds nothing.
                IEnumerable<MethodReference> calledMethods = definitionToCheck.Body.Instructions
                    .Where(il => il.OpCode.IsMethodCall() && typeof(MethodReference).IsAssignableFrom(il.Operand.GetType()))
                    .Select(il => il.Operand as MethodReference);

                foreach (MethodReference calledMethod in calledMethods)
                {
                    if (checkedCalls.Contains(calledMethod)) continue;
                    if (callsToCheck.Contains(calledMethod)) continue;

                    callsToCheck.Enqueue(calledMethod);
                }
            }

            return false;
        }
    }
}
