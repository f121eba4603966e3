/*
 * Holds the functions and the nested type that the tests name through FunctionDetails, which
 * Details builds from this assembly's location and the Samples full name. Only their calls and
 * declared return types matter.
 */
using System.Collections.Generic;
using GenerativeDesign.AssemblyInspector.Extensions;

namespace GenerativeDesign.AssemblyInspector.Tests
{
    /// <summary>
    /// Sample functions that the tests inspect in their own assembly.
    /// </summary>
    public static class Samples
    {
        public static FunctionDetails Details(string name)
        {
            return new FunctionDetails(typeof(Samples).Assembly.Location, typeof(Samples).FullName, name);
        }

        public static string Greeting() => "hello";

        public static List<List<int>> Numbers() => null;

        public static object Anything() => null;

        /// <summary>
        /// CallsTarget, then Middle, then Target form a two-step call chain for the search to
        /// follow.
        /// </summary>
        public static int CallsTarget() => Middle();

        public static int Middle() => Target();

        public static int Target() => 1;

        /// <summary>
        /// Here Target is reached only through a generic method called with int.
        /// </summary>
        public static int CallsGeneric() => Generic<int>();

        public static int Generic<T>() => Target();

        public static bool CallsEqualsIgnoreCase() => "a".EqualsIgnoreCase("b");

        public static class Nested
        {
            public static string Greeting() => "hello";
        }
    }
}
