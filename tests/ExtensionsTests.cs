/*
 * Tests the assembly and string extension helpers on this test assembly: method lookup by Cecil
 * full name and by short name, the list of referenced assemblies, case-insensitive comparison, and
 * collecting text between delimiters.
 */
using System;
using Mono.Cecil;
using GenerativeDesign.AssemblyInspector.Extensions;
using GenerativeDesign.AssemblyInspector.Loaders;
using GenerativeDesign.AssemblyInspector.Resolvers;
using Xunit;

namespace GenerativeDesign.AssemblyInspector.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void LooksUpMethodsAndReferencesOfAnAssembly()
        {
            var loader = new AssemblyDefinitionLoader(new RuntimeAssemblyResolver());
            AssemblyDefinition assembly = loader.LoadFromPath(typeof(Samples).Assembly.Location);

            // The full name uses the "ReturnType Namespace.Type::Name()" form, and the lowercase
            // "target()" still finds Target, so matching ignores case.
            Assert.Equal("Target", assembly.GetMethodByFullName("System.Int32 GenerativeDesign.AssemblyInspector.Tests.Samples::target()")?.Name);
            Assert.Null(assembly.GetMethodByFullName("System.Void Nowhere::Nothing()"));
            // Lookup by short name also ignores case, and "middle" matches only Samples.Middle.
            Assert.Single(assembly.GetMethodsByName("middle"));
            Assert.Contains(assembly.GetReferencedAssemblies(), reference => reference.Name == "Mono.Cecil");
            // Blank or empty names throw ArgumentException instead of returning no match.
            Assert.Throws<ArgumentException>(() => assembly.GetMethodByFullName(" "));
            Assert.Throws<ArgumentException>(() => assembly.GetMethodsByName(""));
        }

        [Fact]
        public void ComparesIgnoringCaseAndCollectsTextBetweenDelimiters()
        {
            Assert.True("ABC".EqualsIgnoreCase("abc"));
            Assert.False(((string)null).EqualsIgnoreCase("abc"));
            // The delimited runs come back in order, and a newline inside a run is kept.
            Assert.Equal(new[] { "a\nb", "c" }, "<a\nb><c>".GetAllTextBetweenValues("<", ">"));
            Assert.Equal(new[] { "a", "b" }, "[a][b]".GetAllTextBetweenValues("[", "]"));
            Assert.Empty("".GetAllTextBetweenValues("[", "]"));
        }
    }
}
