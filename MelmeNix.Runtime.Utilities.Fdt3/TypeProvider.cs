/*
 * Parses an assembly-qualified type name into a tree of ParsedTypeName nodes and then turns that
 * tree into a Type. ParseTypeName walks the text with one shared position and recurses for each
 * generic argument. CreateType resolves each node on its own and closes the generic definition
 * over the resolved arguments. If any node cannot be found, the whole result is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MelmeNix.Runtime.Utilities.Fdt3
{
	/// <summary>
	/// Parses an assembly-qualified type name, generic arguments included, and creates the type from the
	/// assemblies of the application domain, whatever version of an assembly is loaded.
	/// </summary>
	internal static class TypeProvider
	{
		public static ParsedTypeName ParseAssemblyQualifiedName(string assemblyQualifiedName)
		{
			var position = 0;
			return ParseTypeName(assemblyQualifiedName, ref position, true);
		}

		private static ParsedTypeName ParseTypeName(string text, ref int position, bool withAssembly)
		{
			var start = position;
			// The name ends at a comma, at a closing bracket, or at an opening bracket that starts
			// an argument list; "[]" and "[,]" are array suffixes and stay part of the name.
			while (position < text.Length && text[position] != ',' && text[position] != ']'
				&& !(text[position] == '[' && position + 1 < text.Length && text[position + 1] != ']' && text[position + 1] != ','))
			{
				position++;
			}

			var result = new ParsedTypeName(text.Substring(start, position - start).Trim());
			if (position < text.Length && text[position] == '[')
			{
				position++;
				while (true)
				{
					// For "List`1[[Int32, mscorlib]]" the argument is bracketed, so it is parsed
					// with its assembly and its closing bracket is skipped. An unbracketed
					// argument as in "List`1[Int32]" gets no assembly. A comma between arguments
					// is skipped by the final increment.
					var nested = text[position] == '[';
					if (nested)
					{
						position++;
					}

					result.GenericArguments.Add(ParseTypeName(text, ref position, nested));
					if (nested)
					{
						position++;
					}

					if (text[position] == ']')
					{
						position++;
						break;
					}

					position++;
				}
			}

			// Bracket depth is counted so the assembly text stops at the bracket closing the
			// enclosing argument, or at the end of the text.
			if (position < text.Length && text[position] == ',' && withAssembly)
			{
				start = ++position;
				var depth = 0;
				while (position < text.Length && (depth > 0 || text[position] != ']'))
				{
					depth += text[position] == '[' ? 1 : text[position] == ']' ? -1 : 0;
					position++;
				}

				result.AssemblyName = text.Substring(start, position - start).Trim();
			}

			return result;
		}
	}

	internal sealed class ParsedTypeName
	{
		public ParsedTypeName(string typeName)
		{
			TypeName = typeName;
		}

		public string TypeName { get; }

		public string AssemblyName { get; set; }

		public List<ParsedTypeName> GenericArguments { get; } = new List<ParsedTypeName>();

		public Type CreateType()
		{
			var type = FindType();
			if (type == null || GenericArguments.Count == 0)
			{
				return type;
			}

			var arguments = GenericArguments.Select(a => a.CreateType()).ToArray();
			// A generic definition with any unresolved argument yields null rather than a partly
			// closed type.
			return arguments.Contains(null) ? null : type.MakeGenericType(arguments);
		}

		private Type FindType()
		{
			// Without an assembly name, Type.GetType is tried first and then each loaded assembly
			// in turn.
			if (string.IsNullOrEmpty(AssemblyName))
			{
				return Type.GetType(TypeName, false) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(TypeName, false)).FirstOrDefault(t => t != null);
			}

			// Only the simple name is compared, so any loaded version matches. Otherwise the
			// simple name is loaded, and a load failure yields null.
			var simpleName = new AssemblyName(AssemblyName).Name;
			var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, simpleName, StringComparison.OrdinalIgnoreCase));
			if (assembly == null)
			{
				try
				{
					assembly = Assembly.Load(simpleName);
				}
				catch (Exception)
				{
					return null;
				}
			}

			return assembly.GetType(TypeName, false);
		}
	}
}
