using System;
using System.Linq;

namespace MelmeNix.Runtime.Utilities.Fdt3
{
    /// <summary>
    ///     Provides methods to convert strings into Types
    /// </summary>
    public static class TypeParser
    {
        /// <summary>
        ///     Gets the type from a given string.
        ///     Works for shorter names as well as AssemblyQualifiedNames containing '[' inside of typename.
        ///     For example this is an AssemblyQualifiedName containing '[' as part of the Type name:
        ///     System.Collections.Generic.Queue`1[[Workbench.Connector.Work.Job, Workbench.Connector.Core, Version=1.0.0.0,
        ///     Culture=neutral, PublicKeyToken=null]], System.Collections, Version=4.0.0.0, Culture=neutral,
        ///     PublicKeyToken=b77a5c561934e089
        /// </summary>
        /// <param name="assemblyQualifiedName">Name to be parsed for type_by_name</param>
        /// <returns>parsed type_by_name</returns>
        public static Type? GetType(string assemblyQualifiedName)
        {
            var typeName = GetTypeName(assemblyQualifiedName, out _);
            if (typeName != null)
            {
                if (typeName == "System.Uri")
                {
                    return typeof(Uri);
                }
            }

            // this handles base types
            var type = Type.GetType(assemblyQualifiedName, false, false);
            if (type != null)
            {
                return type;
            }

            // handle custom types
            type = TypeProvider.ParseAssemblyQualifiedName(assemblyQualifiedName)
                               .CreateType();

            if (type != null)
            {
                return type;
            }

            return null;
        }

        /// <summary>
        /// parses assembly qualified name with containing '[' characters int parts: first the typename and second the
        /// assemblyname
        /// </summary>
        /// <param name="name">typename in format typname, assemblyname</param>
        /// <param name="assemblyName">the assemblyname after the comma</param>
        /// <returns>the typename</returns>
        private static string? GetTypeName(string name, out string? assemblyName)
        {
            // 1st search at start of assembly-name
            var commaIndex = name.IndexOfAny(new[] { ',', '[' });

            // When a '[' comes before the first comma, the assembly comma is searched for after
            // the last ']', so commas inside generic arguments are skipped.
            if (commaIndex >= 0 && name[commaIndex] == '[')
            {
                // ] as potentially last after assemblyName
                var bracketIndex = name.LastIndexOf(']');

                // 2nd search coming from maybe last ']'
                commaIndex = name.IndexOf(',', bracketIndex);
            }

            if (commaIndex < 0)
            {
                assemblyName = null;
                return name;
            }

            // The 2 skips the comma and the single space that is assumed to follow it; a name
            // without that space loses its first character.
            assemblyName = name.Substring(commaIndex + 2, name.Length - commaIndex - 2);
            return name.Substring(0, commaIndex);
        }
    }
}
