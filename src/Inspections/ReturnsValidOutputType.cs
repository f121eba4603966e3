/*
 * Decides whether a function's output is a type the host graph can handle. It first reads the
 * declared type: it loads the assembly with Cecil, finds the declaring type, maps it to a runtime
 * Type, and takes the named member's method return type or property type, unwrapping generics to
 * their innermost first argument. When that type is missing or unsupported, it falls back to the
 * value cached on the node, checking its data or, for collections, every nested element.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Mono.Cecil;
using Dynamo.Graph.Nodes;
using ProtoCore.Mirror;
using Autodesk.DesignScript.Geometry;
using DesignScript.Builtin;
using DSCore;
using DynamoUnits;
using GenerativeDesign.AssemblyInspector.Interfaces;

namespace GenerativeDesign.AssemblyInspector.Inspections
{
    public class ReturnsValidOutputType : IAssemblyInspection
    {
        private readonly FunctionDetails functionDetails;
        private readonly NodeModel nodeModel;
        
        public ReturnsValidOutputType(FunctionDetails functionDetails, NodeModel node)
        {
            this.functionDetails = functionDetails;
            this.nodeModel = node;
        }

        public bool Check(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            AssemblyDefinition assemblyDefinition = GetAssembly(assemblyDefinitionLoader);

            if (assemblyDefinition is null)
            {
                return false;
            }

            var typeDefinition = assemblyDefinition.MainModule.GetType(functionDetails.TypeFullName);
            // Goes from Cecil metadata to a runtime Type through the assembly-qualified name, with
            // nested types joined by '+', which needs the assembly to be loadable at runtime. A type
            // that is not found either way fails the check.
            var runtimeType = typeDefinition is null ? null : Type.GetType(typeDefinition.FullName.Replace('/', '+') + ", " + typeDefinition.Module.Assembly.FullName);
            if (runtimeType is null)
            {
                return false;
            }

            // GetMember with no binding flags returns public members, and only the first is used,
            // so among overloads the first decides; a field or an unmatched name leaves the return
            // type null and falls through to the cached value.
            var member = runtimeType.GetMember(functionDetails.Name).FirstOrDefault();
            var returnType = (member as MethodInfo)?.ReturnType ?? (member as PropertyInfo)?.PropertyType;
            if (returnType is not null && returnType.IsGenericType)
            {
                returnType = GetGenericBaseType(returnType);
            }

            if (returnType is not null && SupportedType(returnType))
            {
                return true;
            }
            
            // With no supported declared type, a node whose cached value is missing or null
            // passes.
            if (nodeModel.CachedValue is null || nodeModel.CachedValue.IsNull)
            {
                return true;
            }

            // A single value is judged by its own runtime type; otherwise its elements are
            // checked.
            if (nodeModel.CachedValue.Data is not null)
            {
                return SupportedType(nodeModel.CachedValue.Data.GetType());
            }

            return AreAllValuesSupportedTypes(nodeModel.CachedValue);
        }

        private static Type GetGenericBaseType(Type type)
        {
            // Follows the first generic argument down: IList<List<int>> gives List<int> and then
            // int, and Dictionary<string, int> gives string.
            if (type.IsGenericType)
            {
                type = GetGenericBaseType(type.GetGenericArguments().First());
            }
            return type;
        }

        private static bool AreAllValuesSupportedTypes(MirrorData cachedValue)
        {
            // Elements with data are checked by runtime type and elements without data are walked
            // recursively; the first unsupported one fails, and an empty collection passes.
            foreach (var element in cachedValue.GetElements())
            {
                if (element.Data is not null)
                {
                    if (SupportedType(element.Data.GetType()))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }

                if (!AreAllValuesSupportedTypes(element))
                {
                    return false;
                }
            }
            
            return true;
        }

        public AssemblyDefinition GetAssembly(IAssemblyDefinitionLoader assemblyDefinitionLoader)
        {
            if (assemblyDefinitionLoader is null)
            {
                throw new ArgumentNullException(nameof(assemblyDefinitionLoader));
            }

            if (assemblyDefinitionLoader.TryLoadFromPath(functionDetails.GetAssemblyFullPath(), out AssemblyDefinition definition))
            {
                return definition;
            }

            return null;
        }

        internal static bool SupportedType(System.Type objectType)
        {
            // Accepts any value type, including enums and structs, plus the listed reference
            // types; through array covariance the array test also passes arrays of types derived
            // from DesignScriptEntity.
            return objectType == typeof(ArrayList) ||
                objectType.IsValueType ||
                objectType == typeof(string) ||
                typeof(DesignScriptEntity).IsAssignableFrom(objectType) ||
                typeof(DesignScriptEntity[]).IsAssignableFrom(objectType) ||
                objectType == typeof(Dictionary) ||
                objectType == typeof(IndexGroup) ||
                objectType == typeof(IndexGroup[]) ||
                SupportedNode(objectType) ||
                objectType == typeof(Bitmap);
        }

        internal static bool SupportedNode(System.Type objectType)
        {
            return objectType == typeof(DSCore.Color) || objectType == typeof(Location);
        }
    }
}
