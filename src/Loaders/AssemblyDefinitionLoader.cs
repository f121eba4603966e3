/*
 * Reads Cecil assembly definitions from disk with a given resolver for their references, and keeps
 * each definition per path so repeated inspections of one assembly share a single read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Cecil;
using GenerativeDesign.AssemblyInspector.Interfaces;

namespace GenerativeDesign.AssemblyInspector.Loaders
{
    public class AssemblyDefinitionLoader : IAssemblyDefinitionLoader
    {
        private readonly Dictionary<string, AssemblyDefinition> cachedDefinitions;
        private readonly ReaderParameters readerParameters;
        
        public AssemblyDefinitionLoader(IAssemblyResolver assemblyResolver)
        {
            if (assemblyResolver is null)
            {
                throw new ArgumentNullException(nameof(assemblyResolver));
            }

            cachedDefinitions = new Dictionary<string, AssemblyDefinition>();
            readerParameters = new ReaderParameters
            {
                AssemblyResolver = assemblyResolver
            };
        }
        
        public AssemblyDefinition LoadFromPath(string assemblyPath)
        {
            // Existence is checked before the cache, so a cached path whose file has since gone
            // throws, and a null or empty path throws here too.
            if (!File.Exists(assemblyPath))
            {
                throw new FileNotFoundException("Cannot find assembly on given path", assemblyPath);
            }

            // Keys are exact path strings, so two spellings of one file are read and kept
            // separately.
            if (cachedDefinitions.TryGetValue(assemblyPath, out AssemblyDefinition cachedDefinition))
            {
                return cachedDefinition;
            }

            AssemblyDefinition definition = AssemblyDefinition.ReadAssembly(assemblyPath, readerParameters);
            cachedDefinitions.Add(assemblyPath, definition);
            return definition;
        }

        public bool TryLoadFromPath(string assemblyPath, out AssemblyDefinition assemblyDefinition)
        {
            try
            {
                // Any exception, such as a missing file or an unreadable image, becomes false with
                // a null definition.
                assemblyDefinition = LoadFromPath(assemblyPath);
                return true;
            }
            catch
            {
                assemblyDefinition = null;
                return false;
            }
        }
    }
}
