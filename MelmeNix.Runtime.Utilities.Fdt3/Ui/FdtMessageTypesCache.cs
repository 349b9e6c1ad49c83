using System;
using System.Collections.Generic;
using Fdt;
using Fdt.Dtm;

namespace MelmeNix.Runtime.Utilities.Fdt3.Ui
{
	/// <summary>
	/// Fast evaluator of request and response types from binary data
	/// </summary>
	public class FdtMessageTypesCache
	{
		private readonly Dictionary<string, Type> typesByName;

		/// <summary>
		/// Initializes message evaluator using dtm message types [Slow, call once only]
		/// </summary>
		/// <param name="uiMessageTypes">dtm message types</param>
		public FdtMessageTypesCache(DtmMessageTypes uiMessageTypes)
		{
			var types = CollectTypes(uiMessageTypes);
			// Capacity is doubled because each type is stored under two keys.
			typesByName = new Dictionary<string, Type>(types.Length * 2);
			foreach (var type in types)
			{
				// A later type with the same short name overwrites an earlier one; full names stay
				// distinct.
				typesByName[type.Name] = type;
				if (type.FullName != null)
				{
					typesByName[type.FullName] = type;
				}
			}
		}

		/// <summary>
		/// Find type from messageType property coming from json ui (request/event/response message)
		/// </summary>
		/// <param name="typeName">message type</param>
		/// <returns>dotnet type</returns>
		public Type FindType(string typeName)
		{
			Type value;
			// Unknown names yield null, which the convertor turns into an operation-failed
			// exception. A null name throws from the dictionary.
			typesByName.TryGetValue(typeName, out value);
			return value;
		}

		private static void AddTypes(FdtList<MessageType> messageTypes, HashSet<Type> types)
		{
			if (messageTypes == null)
			{
				return;
			}

			foreach (var messageType in messageTypes)
			{
                // Message types whose name cannot be resolved are skipped silently.
                var type = TypeParser.GetType(messageType.MsgType);
				if (type != null && !types.Contains(type))
				{
					types.Add(type);
				}
			}
		}

		private Type[] CollectTypes(DtmMessageTypes messageTypes)
		{
			var types = new HashSet<Type>();
			// The hash set drops a type listed in more than one category, so each type is
			// registered once.
			AddTypes(messageTypes.RequestMessageTypes, types);
			AddTypes(messageTypes.ResponseMessageTypes, types);
			AddTypes(messageTypes.EventMessageTypes, types);
			return new List<Type>(types).ToArray();
		}
	}
}
