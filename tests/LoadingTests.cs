/*
 * Covers loading assembly definitions from disk, resolving references from assemblies already
 * loaded in the process, and locating a function's assembly by path or by loaded file name. Each
 * test builds its own loader or resolver, so no cached state carries over between tests.
 */
using System;
using System.IO;
using Mono.Cecil;
using GenerativeDesign.AssemblyInspector.Loaders;
using GenerativeDesign.AssemblyInspector.Resolvers;
using Xunit;

namespace GenerativeDesign.AssemblyInspector.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void LoadsADefinitionOncePerPath()
        {
            var loader = new AssemblyDefinitionLoader(new RuntimeAssemblyResolver());
            string path = typeof(Samples).Assembly.Location;

            AssemblyDefinition definition = loader.LoadFromPath(path);

            Assert.Equal(typeof(Samples).Assembly.GetName().Name, definition.Name.Name);
            // A second load of the same path returns the same instance, which shows that the
            // loader caches by path.
            Assert.Same(definition, loader.LoadFromPath(path));
        }

        [Fact]
        public void MissingOrUnreadableFileThrowsAndTryGivesFalse()
        {
            var loader = new AssemblyDefinitionLoader(new RuntimeAssemblyResolver());
            // The GUID name gives a path that does not exist. The temp file exists but holds plain
            // text, so it is not a valid image.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dll");
            string unreadable = Path.GetTempFileName();
            File.WriteAllText(unreadable, "not an assembly");

            // LoadFromPath raises both failures as exceptions, while TryLoadFromPath turns each of
            // them into false with a null definition.
            Assert.Throws<FileNotFoundException>(() => loader.LoadFromPath(missing));
            Assert.Throws<BadImageFormatException>(() => loader.LoadFromPath(unreadable));
            Assert.False(loader.TryLoadFromPath(missing, out AssemblyDefinition none));
            Assert.Null(none);
            Assert.False(loader.TryLoadFromPath(unreadable, out _));
        }

        [Fact]
        public void ResolvesALoadedAssemblyByItsDottedName()
        {
            // The resolver is disposable, so the using declaration releases it when the test ends.
            using var resolver = new RuntimeAssemblyResolver();

            // Mono.Cecil is resolved by its dotted name. The overload that takes reader parameters
            // returns the same definition, and an unknown name gives null instead of throwing.
            Assert.Equal("Mono.Cecil", resolver.Resolve(new AssemblyNameReference("Mono.Cecil", null))?.Name.Name);
            Assert.Same(resolver.Resolve(new AssemblyNameReference("Mono.Cecil", null)), resolver.Resolve(new AssemblyNameReference("Mono.Cecil", null), new ReaderParameters()));
            Assert.Null(resolver.Resolve(new AssemblyNameReference("No.Such.Assembly", null)));
        }

        [Fact]
        public void FindsTheFunctionsAssemblyByPathOrLoadedFileName()
        {
            string location = typeof(object).Assembly.Location;

            // A full path comes back unchanged. A bare file name is matched against the assemblies
            // loaded in the process, such as the core library of typeof(object). An unknown name
            // gives null.
            Assert.Equal(location, new FunctionDetails(location, "A.B", "C").GetAssemblyFullPath());
            Assert.Equal(location, new FunctionDetails(Path.GetFileName(location), "A.B", "C").GetAssemblyFullPath());
            Assert.Null(new FunctionDetails("NoSuchAssembly.dll", "A.B", "C").GetAssemblyFullPath());
            // Equality compares all three parts, and the function name is compared
            // case-sensitively.
            Assert.True(new FunctionDetails("a.dll", "A.B", "C").Equals(new FunctionDetails("a.dll", "A.B", "C")));
            Assert.False(new FunctionDetails("a.dll", "A.B", "C").Equals(new FunctionDetails("a.dll", "A.B", "c")));
        }
    }
}
