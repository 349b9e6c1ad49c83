using System;
using System.Collections.Generic;
using System.Reflection;

namespace MelmeNix.Runtime
{
	/// <summary>Service registry of the frame runtime; a copy sees what its original holds, but keeps its own registrations.</summary>
	public interface IIocContainer
	{
		/// <summary>With replaceExisting false an instance already registered for T in this container stays.</summary>
		void RegisterInstance<T>(T instance, bool replaceExisting);

		/// <summary>With optional true a missing registration yields null instead of an exception.</summary>
		T Resolve<T>(bool optional);

		IIocContainer CreateCopy();
	}

	public interface ISettings
	{
		string GetSetting(string key, string defaultValue);
	}

	public sealed class IocContainer : IIocContainer
	{
		private readonly IocContainer parent;
		private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

		public IocContainer()
		{
		}

		private IocContainer(IocContainer parent)
		{
			this.parent = parent;
		}

		public void RegisterInstance<T>(T instance, bool replaceExisting)
		{
			lock (instances)
			{
				if (replaceExisting || !instances.ContainsKey(typeof(T)))
				{
					instances[typeof(T)] = instance;
				}
			}
		}

		public T Resolve<T>(bool optional)
		{
			for (IocContainer container = this; container != null; container = container.parent)
			{
				lock (container.instances)
				{
					if (container.instances.TryGetValue(typeof(T), out object instance))
					{
						return (T)instance;
					}
				}
			}
			if (optional)
			{
				return default(T);
			}
			throw new InvalidOperationException(String.Format("No instance registered for '{0}'", typeof(T)));
		}

		public IIocContainer CreateCopy()
		{
			return new IocContainer(this);
		}
	}

	/// <summary>Settings of the frame, read from the process environment.</summary>
	public sealed class EnvironmentSettings : ISettings
	{
		public string GetSetting(string key, string defaultValue)
		{
			return Environment.GetEnvironmentVariable(key) ?? defaultValue;
		}
	}

	public static class LogSources
	{
		public const string Interop = "Interop";
	}

	/// <summary>The services handed to each runtime module; the copy constructor shares the caller's container.</summary>
	public class BaseAspects : IBaseAspects
	{
		public BaseAspects(IIocContainer iocContainer, ISettings settings, IEventLoggingAspect eventLoggingAspect)
		{
			IocContainer = iocContainer;
			Settings = settings;
			EventLoggingAspect = eventLoggingAspect;
			Log = new AspectLog(this);
		}

		protected BaseAspects() : this(new IocContainer(), new EnvironmentSettings(), null)
		{
		}

		protected BaseAspects(IBaseAspects baseAspects) : this(baseAspects.IocContainer, baseAspects.Settings, baseAspects.EventLoggingAspect)
		{
		}

		public IIocContainer IocContainer { get; protected set; }

		public ISettings Settings { get; }

		public IEventLoggingAspect EventLoggingAspect { get; }

		protected AspectLog Log { get; }
	}

	public sealed class AspectLog
	{
		private readonly ILoggingAspectProvider owner;

		internal AspectLog(ILoggingAspectProvider owner)
		{
			this.owner = owner;
		}

		public void Message(LogEventTypeEnum type, string message, Exception exception = null)
		{
			owner.EventLoggingAspect?.LogEvent(new LogEvent() { Type = type, Source = owner.GetType().Name, Message = message, Data = exception == null ? null : new object[] { exception } });
		}
	}

	/// <summary>Names the FDT generation whose objects an implementation takes.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class FdtSourceVersionAttribute : Attribute
	{
		public FdtSourceVersionAttribute(int major)
		{
			Major = major;
		}

		public int Major { get; }
	}

	/// <summary>Implementations of T by the FDT generation they take; each is built once, with the owner's aspects.</summary>
	public sealed class VersionedFactory<T> where T : class
	{
		private readonly IBaseAspects owner;
		private readonly Dictionary<int, Type> types = new Dictionary<int, Type>();
		private readonly Dictionary<int, T> instances = new Dictionary<int, T>();

		public VersionedFactory(IBaseAspects owner)
		{
			this.owner = owner;
		}

		public void Add(Type type)
		{
			FdtSourceVersionAttribute version = type.GetCustomAttribute<FdtSourceVersionAttribute>();
			if (version == null || !typeof(T).IsAssignableFrom(type))
			{
				throw new ArgumentException(String.Format("'{0}' is no {1} with an FDT source version", type, typeof(T).Name), "type");
			}
			types[version.Major] = type;
		}

		public T Find(int sourceMajor)
		{
			lock (instances)
			{
				if (!instances.TryGetValue(sourceMajor, out T instance))
				{
					if (!types.TryGetValue(sourceMajor, out Type type))
					{
						throw new NotSupportedException(String.Format("No {0} for FDT version {1}", typeof(T).Name, sourceMajor));
					}
					instance = (T)Activator.CreateInstance(type, owner);
					instances.Add(sourceMajor, instance);
				}
				return instance;
			}
		}
	}
}
