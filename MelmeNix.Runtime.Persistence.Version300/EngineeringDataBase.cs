/*
 * Base class for engineering data that converts itself to and from byte arrays through a
 * BinaryFormatter set to simple assembly names. The public methods own the formatter and the
 * memory stream, while subclasses decide what is written and read, and in which order. Reading
 * always installs a BackwardCompatibleBinder built from the given policy, or from a default one,
 * and passes the same policy down. OnDataChanged is the notification hook the setters in
 * subclasses call.
 */
namespace MelmeNix.Runtime.Persistence.Version300
{
    using MelmeNix.Runtime.BackwardCompatible;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters;
    using System.Runtime.Serialization.Formatters.Binary;

    public abstract class EngineeringDataBase
    {
        protected EngineeringDataBase()
        {
        }

        /// <summary>
        /// The subclass writes into an in-memory stream, and the whole buffer is returned as a new
        /// array.
        /// </summary>
        public byte[] Serialize()
        {
            BinaryFormatter formatter = new BinaryFormatter
            {
                AssemblyFormat = FormatterAssemblyStyle.Simple
            };
            using (MemoryStream stream = new MemoryStream())
            {
                this.Serialize(formatter, stream);
                stream.Flush();
                return stream.ToArray();
            }
        }

        protected abstract void Serialize(IFormatter formatter, Stream stream);
        /// <summary>
        /// Reads with a default-constructed binding policy.
        /// </summary>
        public void Deserialize(byte[] data)
        {
            this.Deserialize(data, new TypeBindingPolicy());
        }

        /// <summary>
        /// The binder is set before any reading starts, so even the first object read from data
        /// resolves its types through BackwardCompatibleBinder.
        /// </summary>
        public void Deserialize(byte[] data, TypeBindingPolicy bindingPolicy)
        {
            BinaryFormatter formatter = new BinaryFormatter
            {
                AssemblyFormat = FormatterAssemblyStyle.Simple,
                Binder = new BackwardCompatibleBinder(bindingPolicy)
            };
            using (MemoryStream stream = new MemoryStream(data))
            {
                this.Deserialize(formatter, stream, bindingPolicy);
            }
        }

        protected abstract void Deserialize(IFormatter formatter, Stream stream, TypeBindingPolicy bindingPolicy);
        /// <summary>
        /// The body is empty, so change notifications raised by subclasses have no effect at this
        /// level.
        /// </summary>
        protected void OnDataChanged(string parameter)
        {
        }
    }
}
