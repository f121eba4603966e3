/*
 * Exercises each inspection type against sample functions in this test assembly, using the loader
 * field. Passing and Failing are dependency checks of the Greeting sample, and they serve as the
 * building blocks for the all-of, any-of and inspector tests.
 */
using System;
using System.Collections.Generic;
using ProtoCore.Mirror;
using GenerativeDesign.AssemblyInspector.Inspections;
using GenerativeDesign.AssemblyInspector.Interfaces;
using GenerativeDesign.AssemblyInspector.Loaders;
using GenerativeDesign.AssemblyInspector.Resolvers;
using Xunit;

namespace GenerativeDesign.AssemblyInspector.Tests
{
    public class InspectionTests
    {
        private readonly AssemblyDefinitionLoader loader = new AssemblyDefinitionLoader(new RuntimeAssemblyResolver());

        /// <summary>
        /// The Greeting sample's assembly references Mono.Cecil, so the name "Cecil" matches as a
        /// part of that reference's name.
        /// </summary>
        private static IAssemblyInspection Passing => new DependsOnAssembly(Samples.Details("Greeting"), new[] { "Cecil" });

        private static IAssemblyInspection Failing => new DependsOnAssembly(Samples.Details("Greeting"), new[] { "NoSuchHost" });

        [Fact]
        public void DependsOnAnAssemblyWhoseNameContainsAHostDependency()
        {
            // One matching name out of several is enough. A function whose assembly file cannot be
            // found gives false rather than throwing.
            Assert.True(new DependsOnAssembly(Samples.Details("Greeting"), new[] { "NoSuchHost", "Cecil" }).Check(loader));
            Assert.False(Failing.Check(loader));
            Assert.False(new DependsOnAssembly(new FunctionDetails("NoSuch.dll", "A", "B"), new[] { "Cecil" }).Check(loader));
        }

        [Fact]
        public void FindsAMethodThatTheFunctionReachesThroughItsCalls()
        {
            // CallsTarget reaches Target only through Middle, so the search follows calls through
            // more than one step. Greeting is never called on that path.
            Assert.True(new UsesMethodInspection(Samples.Details("CallsTarget"), "Samples", "Target").Check(loader));
            Assert.False(new UsesMethodInspection(Samples.Details("CallsTarget"), "Samples", "Greeting").Check(loader));
        }

        [Fact]
        public void FindsAMethodReachedThroughAGenericMethodOrAnotherLoadedAssembly()
        {
            // The search also passes through the generic Generic<int> call, and into another
            // assembly, where EqualsIgnoreCase leads to a String Equals method.
            Assert.True(new UsesMethodInspection(Samples.Details("CallsGeneric"), "Samples", "Target").Check(loader));
            Assert.True(new UsesMethodInspection(Samples.Details("CallsEqualsIgnoreCase"), "String", "Equals").Check(loader));
        }

        [Fact]
        public void BlankMethodNameThrows()
        {
            // The constructor rejects a blank method name, before Check is ever called.
            Assert.Throws<ArgumentException>(() => new UsesMethodInspection(Samples.Details("CallsTarget"), "Samples", " "));
        }

        [Fact]
        public void SupportedDeclaredReturnTypePasses()
        {
            var node = new SampleNode { CachedValue = new MirrorData(new object()) };

            // A string return and a List<List<int>> return pass on the declared type. An object
            // return fails with a plain object as the cached value. A nested type is named with a
            // slash, and an unknown type fails.
            Assert.True(new ReturnsValidOutputType(Samples.Details("Greeting"), node).Check(loader));
            Assert.True(new ReturnsValidOutputType(Samples.Details("Numbers"), node).Check(loader));
            Assert.False(new ReturnsValidOutputType(Samples.Details("Anything"), node).Check(loader));
            Assert.True(new ReturnsValidOutputType(new FunctionDetails(typeof(Samples).Assembly.Location, typeof(Samples).FullName + "/Nested", "Greeting"), node).Check(loader));
            Assert.False(new ReturnsValidOutputType(new FunctionDetails(typeof(Samples).Assembly.Location, "No.Such.Type", "Greeting"), node).Check(loader));
        }

        [Fact]
        public void CachedValueDecidesAnUnsupportedDeclaredType()
        {
            // For a declared object return, the cached value decides: no value passes and a string
            // passes. A nested collection of string, int and double passes, but one plain object
            // two levels deep makes it fail.
            Assert.True(Returns(null));
            Assert.True(Returns(new MirrorData("text")));
            Assert.True(Returns(Collection(new MirrorData("a"), Collection(new MirrorData(1), new MirrorData(2.0)))));
            Assert.False(Returns(Collection(new MirrorData("a"), Collection(new MirrorData(1), new MirrorData(new object())))));
        }

        [Fact]
        public void AllOfPassesOnlyWhenEveryInspectionPasses()
        {
            // All-of fails on a null member and on an empty list, so it needs at least one
            // inspection and needs every one to pass.
            Assert.True(new AllOfInspection(new[] { Passing, Passing }).Check(loader));
            Assert.False(new AllOfInspection(new[] { Passing, Failing }).Check(loader));
            Assert.False(new AllOfInspection(new[] { Passing, null }).Check(loader));
            Assert.False(new AllOfInspection(new IAssemblyInspection[0]).Check(loader));
        }

        [Fact]
        public void AnyOfPassesWhenOneInspectionPassesAndSkipsNull()
        {
            // Any-of skips null members and passes when one member passes. It fails when none
            // passes, or when the list is empty.
            Assert.True(new AnyOfInspection(new[] { null, Failing, Passing }).Check(loader));
            Assert.False(new AnyOfInspection(new[] { null, Failing }).Check(loader));
            Assert.False(new AnyOfInspection(new IAssemblyInspection[0]).Check(loader));
        }

        [Fact]
        public void InspectorRunsAnInspectionWithItsLoader()
        {
            var inspector = new AssemblyInspector(loader);

            Assert.True(inspector.Inspect(Passing));
            Assert.False(inspector.Inspect(Failing));
        }

        /// <summary>
        /// Checks the Anything sample, which is declared to return object, against a node holding
        /// the given cached value.
        /// </summary>
        private bool Returns(MirrorData cachedValue)
        {
            return new ReturnsValidOutputType(Samples.Details("Anything"), new SampleNode { CachedValue = cachedValue }).Check(loader);
        }

        /// <summary>
        /// The cast selects the elements constructor explicitly, so the result holds elements and
        /// no Data.
        /// </summary>
        private static MirrorData Collection(params MirrorData[] elements)
        {
            return new MirrorData((IEnumerable<MirrorData>)elements);
        }
    }
}
