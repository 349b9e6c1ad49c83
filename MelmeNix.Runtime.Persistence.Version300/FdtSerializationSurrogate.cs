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
        string str = (string) GetValueOrFallback(info, StringDecoder.GetString(-511916742), StringDecoder.GetString(-511916798), typeof(string));
        string str2 = (string) GetValueOrFallback(info, StringDecoder.GetString(-511916773), StringDecoder.GetString(-511916829), typeof(string));
        BusAddress address = new BusAddress(str, str2);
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

    private static FDTVersion ReadFdtVersion(SerializationInfo inf)
    {
        int major = (int) GetValueOrFallback(inf, StringDecoder.GetString(-511916742), StringDecoder.GetString(-511916893), typeof(int));
        int minor = (int) GetValueOrFallback(inf, StringDecoder.GetString(-511916773), StringDecoder.GetString(-511916880), typeof(int));
        int release = (int) GetValueOrFallback(inf, StringDecoder.GetString(-511916867), StringDecoder.GetString(-511916923), typeof(int));
        int build = (int) GetValueOrFallback(inf, StringDecoder.GetString(-511916908), StringDecoder.GetString(-511916900), typeof(int));
        return new FDTVersion(major, minor, release, build);
    }

    private static System.Globalization.CompareInfo ReadCompareInfo(SerializationInfo info) =>
        System.Globalization.CompareInfo.GetCompareInfo((int) info.GetValue(StringDecoder.GetString(-511916951), typeof(int)));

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

    private static void WriteBusAddress(SerializationInfo gm, BusAddress gn)
    {
        gm.AddValue(StringDecoder.GetString(-511916742), gn.BusInformationXml);
        gm.AddValue(StringDecoder.GetString(-511916773), gn.BusAddressString);
        gm.AddValue(StringDecoder.GetString(-511916811), gn.IsActiveBusAddress);
    }

    private static void WriteFdtVersion(SerializationInfo gm, FDTVersion gn)
    {
        gm.AddValue(StringDecoder.GetString(-511916742), gn.Major);
        gm.AddValue(StringDecoder.GetString(-511916773), gn.Minor);
        gm.AddValue(StringDecoder.GetString(-511916867), gn.Release);
        gm.AddValue(StringDecoder.GetString(-511916908), gn.Build);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(StringDecoder.GetString(-511916677));
        }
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
