using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using MelmeNix.Runtime.BackwardCompatible;

namespace MelmeNix.Runtime.Persistence
{
	/// <summary>
	/// Engineering data stored as one binary formatted object of its own class, so that a blob reads only as
	/// the class that wrote it.
	/// </summary>
	[Serializable]
	public abstract class StoredEngineeringData<T> where T : StoredEngineeringData<T>
	{
		public byte[] Serialize()
		{
			using (var stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, this);
				return stream.ToArray();
			}
		}

		public static T Deserialize(byte[] data)
		{
			using (var stream = new MemoryStream(data))
			{
				return (T)new BinaryFormatter().Deserialize(stream);
			}
		}

		public void Deserialize(byte[] data, TypeBindingPolicy bindingPolicy)
		{
			T stored = Deserialize(data);
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				field.SetValue(this, field.GetValue(stored));
			}
		}
	}
}
