/*
 * Writes FDTVersion, BusAddress and BusProtocolInfo objects into SerializationInfo entries and
 * rebuilds them, plus CompareInfo, when deserializing. GetObjectData chooses by exact runtime
 * type. SetObjectData chooses by the short type name of the object it is given and returns a newly
 * built instance instead of filling that object in. All three write methods reuse the same key
 * strings, and most reads go through GetValueOrFallback so that values stored under an alternate
 * key still load. Any other type makes either direction throw NotSupportedException.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Persistence.Version2x.Internal;

internal sealed class BusSerializationSurrogate : ISerializationSurrogate
{
    /// <summary>
    /// The Type.Equals comparison matches only the exact type, so a subclass of a handled type ends
    /// in NotSupportedException.
    /// </summary>
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(StringDecoder.cx(-2036765705));
        }
        Type type = obj.GetType();
        if (type.Equals(typeof(FDTVersion)))
        {
            WriteFdtVersion(info, (FDTVersion)obj);
            return;
        }
        if (type.Equals(typeof(BusAddress)))
        {
            WriteBusAddress(info, (BusAddress)obj);
            return;
        }
        if (type.Equals(typeof(BusProtocolInfo)))
        {
            WriteBusProtocolInfo(info, (BusProtocolInfo)obj);
            return;
        }
        throw new NotSupportedException();
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context,
        ISurrogateSelector selector)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(StringDecoder.cx(-2036765758));
        }
        // Type.Name carries no namespace, so the match is on the short name alone.
        string typeName = obj.GetType().Name;
        if (typeName != null)
        {
            if (typeName == StringDecoder.cx(-2036765751))
            {
                return ReadFdtVersion(info);
            }
            if (typeName == StringDecoder.cx(-2036765730))
            {
                return ReadBusAddress(info);
            }
            if (typeName == StringDecoder.cx(-2036766673))
            {
                return ReadCompareInfo(info);
            }
            if (typeName == StringDecoder.cx(-2036766659))
            {
                return ReadBusProtocolInfo(info);
            }
        }
        throw new NotSupportedException();
    }

    /// <summary>
    /// Each string is read from a shared key with its own fallback key, and if both keys of a pair
    /// are missing the SerializationException reaches the caller.
    /// </summary>
    private static BusAddress ReadBusAddress(SerializationInfo info)
    {
        string busInformationXml = (string)GetValueOrFallback(info, StringDecoder.cx(-2036765762),
            StringDecoder.cx(-2036766697), typeof(string));
        string busAddressString = (string)GetValueOrFallback(info, StringDecoder.cx(-2036765818),
            StringDecoder.cx(-2036766612), typeof(string));
        BusAddress busAddress = new BusAddress(busInformationXml, busAddressString);
        bool isActiveBusAddress;
        // Unlike the two strings, an active flag missing under both keys does not fail the read
        // and is taken as false.
        try
        {
            isActiveBusAddress = (bool)GetValueOrFallback(info, StringDecoder.cx(-2036766654),
                StringDecoder.cx(-2036766634), typeof(bool));
        }
        catch (SerializationException)
        {
            isActiveBusAddress = false;
        }

        busAddress.IsActiveBusAddress = isActiveBusAddress;
        return busAddress;
    }

    /// <summary>
    /// The four parts come from the keys WriteFdtVersion writes, each with a separate fallback key,
    /// and a part missing under both keys throws.
    /// </summary>
    private static FDTVersion ReadFdtVersion(SerializationInfo info)
    {
        int major = (int)GetValueOrFallback(info, StringDecoder.cx(-2036765762),
            StringDecoder.cx(-2036766548),
            typeof(int));
        int minor = (int)GetValueOrFallback(info, StringDecoder.cx(-2036765818),
            StringDecoder.cx(-2036766535),
            typeof(int));
        int release = (int)GetValueOrFallback(info, StringDecoder.cx(-2036765713),
            StringDecoder.cx(-2036766582),
            typeof(int));
        int build = (int)GetValueOrFallback(info, StringDecoder.cx(-2036766571),
            StringDecoder.cx(-2036766563),
            typeof(int));
        return new FDTVersion(major, minor, release, build);
    }

    /// <summary>
    /// The stored int is passed to CompareInfo.GetCompareInfo as a culture identifier, and with no
    /// fallback key a missing entry throws.
    /// </summary>
    private static CompareInfo ReadCompareInfo(SerializationInfo info)
    {
        return CompareInfo.GetCompareInfo((int)info.GetValue(StringDecoder.cx(-2036766482),
            typeof(int)));
    }

    /// <summary>
    /// Ignores key names and sorts entries by value. For example, given a GUID-formatted string,
    /// the string "Bus A" and a PhysicalLayerInfo array, these become fdtUuid, humanReadableName
    /// and physicalLayerInfos. When several entries fit the same slot, the last one enumerated
    /// wins, and a slot nothing fits stays null.
    /// </summary>
    private object ReadBusProtocolInfo(SerializationInfo info)
    {
        BusProtocolInfo.PhysicalLayerInfo[] physicalLayerInfos = null;
        string fdtUuid = null;
        string humanReadableName = null;
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            // A null value fails this pattern, so a null string never overwrites either slot.
            if (current.Value is string stringValue)
            {
                if (GuidConverter.CheckGuidFormat(stringValue))
                {
                    fdtUuid = stringValue;
                }
                else
                {
                    humanReadableName = stringValue;
                }
            }

            // Tests the entry's declared ObjectType rather than the value, and skips a null array
            // so an array found earlier is kept.
            if (current.ObjectType == typeof(BusProtocolInfo.PhysicalLayerInfo[]) &&
                current.Value != null)
            {
                physicalLayerInfos = (BusProtocolInfo.PhysicalLayerInfo[])current.Value;
            }
        }

        return new BusProtocolInfo(fdtUuid, humanReadableName, physicalLayerInfos);
    }

    /// <summary>
    /// Tries name first and retries with fallbackName only on SerializationException, which
    /// GetValue throws for a missing member. A failure on the second lookup reaches the caller.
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
    /// Writes only under the primary keys, and in this class the fallback keys are only ever read.
    /// </summary>
    private static void WriteBusAddress(SerializationInfo info, BusAddress busAddress)
    {
        info.AddValue(StringDecoder.cx(-2036765762), busAddress.BusInformationXml);
        info.AddValue(StringDecoder.cx(-2036765818), busAddress.BusAddressString);
        info.AddValue(StringDecoder.cx(-2036766654), busAddress.IsActiveBusAddress);
    }

    private static void WriteFdtVersion(SerializationInfo info, FDTVersion version)
    {
        info.AddValue(StringDecoder.cx(-2036765762), version.Major);
        info.AddValue(StringDecoder.cx(-2036765818), version.Minor);
        info.AddValue(StringDecoder.cx(-2036765713), version.Release);
        info.AddValue(StringDecoder.cx(-2036766571), version.Build);
    }

    private static void WriteBusProtocolInfo(SerializationInfo info, BusProtocolInfo protocolInfo)
    {
        info.AddValue(StringDecoder.cx(-2036765762), protocolInfo.FdtUuid);
        info.AddValue(StringDecoder.cx(-2036765818), protocolInfo.HumanReadableName);
        // The whole array is stored as one entry, which ReadBusProtocolInfo later finds by its
        // ObjectType.
        info.AddValue(StringDecoder.cx(-2036765713), protocolInfo.PhysicalLayerInfos);
    }
}
