/*
 * Lets a formatter write and read FDTVersion and BusAddress as named values in a
 * SerializationInfo, and also reads one further type through ReadCompareInfo. Writing picks a
 * routine by the exact runtime type, while reading picks one by the simple type name of the
 * placeholder object and returns a newly built instance. Each read looks a value up under a
 * primary name and, if that name is absent, under an alternate name through GetValueOrFallback.
 * Types outside these cases throw NotImplementedException.
 */
using MelmeNix.Runtime;
using System;
using System.Runtime.Serialization;

internal sealed class FdtSerializationSurrogate : ISerializationSurrogate
{
    public FdtSerializationSurrogate()
    {
    }

    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(StringDecoder.GetString(-511916688));
        }
        Type type = obj.GetType();
        // Type.Equals demands the exact type, so derived types fall through to
        // NotImplementedException.
        if (type.Equals(typeof(FDTVersion)))
        {
            WriteFdtVersion(info, (FDTVersion) obj);
            return;
        }
        if (type.Equals(typeof(BusAddress)))
        {
            WriteBusAddress(info, (BusAddress) obj);
            return;
        }
        throw new NotImplementedException();
    }

    private static BusAddress ReadBusAddress(SerializationInfo info)
    {
        // Both strings are looked up first under the names WriteBusAddress uses, then under
        // alternate names.
        string busInformationXml = (string) GetValueOrFallback(info, StringDecoder.GetString(-511916742), StringDecoder.GetString(-511916798), typeof(string));
        string busAddressString = (string) GetValueOrFallback(info, StringDecoder.GetString(-511916773), StringDecoder.GetString(-511916829), typeof(string));
        BusAddress address = new BusAddress(busInformationXml, busAddressString);
        // If the active flag is missing under both names, the address is still built and marked
        // inactive instead of failing the whole read.
        try
        {
            address.IsActiveBusAddress = (bool) GetValueOrFallback(info, StringDecoder.GetString(-511916811), StringDecoder.GetString(-511916855), typeof(bool));
        }
        catch (SerializationException)
        {
            address.IsActiveBusAddress = false;
        }
        return address;
    }

    private static FDTVersion ReadFdtVersion(SerializationInfo info)
    {
        // All four parts are required; a part missing under both names lets the
        // SerializationException escape to the formatter.
        int major = (int) GetValueOrFallback(info, StringDecoder.GetString(-511916742), StringDecoder.GetString(-511916893), typeof(int));
        int minor = (int) GetValueOrFallback(info, StringDecoder.GetString(-511916773), StringDecoder.GetString(-511916880), typeof(int));
        int release = (int) GetValueOrFallback(info, StringDecoder.GetString(-511916867), StringDecoder.GetString(-511916923), typeof(int));
        int build = (int) GetValueOrFallback(info, StringDecoder.GetString(-511916908), StringDecoder.GetString(-511916900), typeof(int));
        return new FDTVersion(major, minor, release, build);
    }

    /// <summary>
    /// The stored integer is passed to CompareInfo.GetCompareInfo as a culture identifier.
    /// </summary>
    private static System.Globalization.CompareInfo ReadCompareInfo(SerializationInfo info) =>
        System.Globalization.CompareInfo.GetCompareInfo((int) info.GetValue(StringDecoder.GetString(-511916951), typeof(int)));

    /// <summary>
    /// Only the first lookup's SerializationException is caught, so a value missing under both
    /// names still throws.
    /// </summary>
    internal static object GetValueOrFallback(SerializationInfo info, string name, string fallbackName, Type type)
    {
        try
        {
            return info.GetValue(name, type);
        }
        catch (SerializationException)
        {
            return info.GetValue(fallbackName, type);
        }
    }

    /// <summary>
    /// Only the primary names are written, which are the first names the read routines try, so
    /// written data reads back without the fallback.
    /// </summary>
    private static void WriteBusAddress(SerializationInfo info, BusAddress busAddress)
    {
        info.AddValue(StringDecoder.GetString(-511916742), busAddress.BusInformationXml);
        info.AddValue(StringDecoder.GetString(-511916773), busAddress.BusAddressString);
        info.AddValue(StringDecoder.GetString(-511916811), busAddress.IsActiveBusAddress);
    }

    /// <summary>
    /// The first two names are the same ones WriteBusAddress uses; this causes no clash because
    /// each object gets its own SerializationInfo.
    /// </summary>
    private static void WriteFdtVersion(SerializationInfo info, FDTVersion version)
    {
        info.AddValue(StringDecoder.GetString(-511916742), version.Major);
        info.AddValue(StringDecoder.GetString(-511916773), version.Minor);
        info.AddValue(StringDecoder.GetString(-511916867), version.Release);
        info.AddValue(StringDecoder.GetString(-511916908), version.Build);
    }

    /// <summary>
    /// The passed object is only used for its type name; a new object is returned, and the
    /// formatter uses that returned object in place of obj.
    /// </summary>
    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(StringDecoder.GetString(-511916677));
        }
        // Type.Name has no namespace, so any type whose simple name matches one of these strings
        // is handled here.
        string name = obj.GetType().Name;
        if (name != null)
        {
            if (name == StringDecoder.GetString(-511916730))
            {
                return ReadFdtVersion(info);
            }
            if (name == StringDecoder.GetString(-511916713))
            {
                return ReadBusAddress(info);
            }
            if (name == StringDecoder.GetString(-511916760))
            {
                return ReadCompareInfo(info);
            }
        }
        throw new NotImplementedException();
    }
}
