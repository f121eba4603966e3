/*
 * Supplies Cecil with definitions for referenced assemblies by finding them among assemblies
 * loaded in the process. Both Resolve overloads go through TryGetAssembly, which remembers each
 * lookup, then share one definition cache keyed by simple name; Dispose releases those
 * definitions.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Mono.Cecil;

namespace GenerativeDesign.AssemblyInspector.Resolvers
{
    /// <summary>
    /// Resolves Cecil references against assemblies already loaded in the current AppDomain,
    /// reading each one once from its file location.
    /// </summary>
    public sealed class RuntimeAssemblyResolver : IAssemblyResolver, IDisposable
    {   
        /// <summary>
        /// Also stores null for names that were not found, so a failed lookup is not repeated.
        /// </summary>
        private readonly Dictionary<string, Assembly> cachedAssemblies;
        private readonly Dictionary<string, AssemblyDefinition> cachedDefinitions;

        public RuntimeAssemblyResolver()
        {
            cachedAssemblies = new Dictionary<string, Assembly>();
            cachedDefinitions = new Dictionary<string, AssemblyDefinition>();
        }

        public void Dispose()
        {
            // Definitions handed out earlier are disposed here, so they must not be used after the
            // resolver is disposed.
            cachedAssemblies.Clear();
            foreach (AssemblyDefinition definition in cachedDefinitions.Values)
            {
                definition.Dispose();
            }

            cachedDefinitions.Clear();
        }

        public AssemblyDefinition Resolve(AssemblyNameReference name)
        {
            if (name is null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // A cached null from an earlier miss returns true with a null assembly, hence the
            // extra null test; an unknown reference resolves to null rather than throwing.
            if (!TryGetAssembly(name, out Assembly assembly) || assembly is null)
            {
                return null;
            }

            if (!cachedDefinitions.TryGetValue(name.Name, out AssemblyDefinition definition))
            {
                // Read with default reader parameters, so the definition is not tied to this
                // resolver.
                definition = AssemblyDefinition.ReadAssembly(assembly.Location);
                cachedDefinitions.Add(name.Name, definition);
            }

            return definition;
        }

        public AssemblyDefinition Resolve(AssemblyNameReference name, ReaderParameters parameters)
        {
            if (name is null)
            {
                throw new ArgumentNullException(nameof(name));
            }
 
            if (parameters is null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            if (!TryGetAssembly(name, out Assembly assembly) || assembly is null)
            {
                return null;
            }

            if (!cachedDefinitions.TryGetValue(name.Name, out AssemblyDefinition definition))
            {
                // The cache is shared with the other overload, so whichever call reads a name
                // first decides the reader parameters every later caller gets.
                definition = AssemblyDefinition.ReadAssembly(assembly.Location, parameters);
                cachedDefinitions.Add(name.Name, definition);
            }

            return definition;
        }

        /// <summary>
        /// Keys by simple name only, which carries no file extension and may hold dots, and matches
        /// it case-insensitively to a file name, so version and public key are ignored.
        /// </summary>
        private bool TryGetAssembly(AssemblyNameReference name, out Assembly assembly)
        {   
            if (cachedAssemblies.TryGetValue(name.Name, out assembly))
            {
                return true;
            }

            // When several loaded assemblies share a file name, the first one wins.
            assembly = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic
                    && !string.IsNullOrWhiteSpace(a.Location)
                    && Path.GetFileNameWithoutExtension(a.Location).Equals(name.Name, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();

            cachedAssemblies.Add(name.Name, assembly);

            return assembly is not null;
        }
    }
}
