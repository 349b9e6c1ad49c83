using System;
using System.Globalization;
using System.Runtime.Serialization;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Persistence.Version2x.Internal;

internal sealed class BusSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo so, StreamingContext ctx)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(StringDecoder.cx(-2036765705));
        }
        Type type = obj.GetType();
        if (type.Equals(typeof(FDTVersion)))
        {
            Write_FdtVersion(so, (FDTVersion)obj);
            return;
        }
        if (type.Equals(typeof(BusAddress)))
        {
            Write_BusAddress(so, (BusAddress)obj);
            return;
        }
        if (type.Equals(typeof(BusProtocolInfo)))
        {
            Write_BusProtocolInfo(so, (BusProtocolInfo)obj);
            return;
        }
        throw new NotSupportedException();
    }

    public object SetObjectData(object obj, SerializationInfo so, StreamingContext ctx,
        ISurrogateSelector r)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(StringDecoder.cx(-2036765758));
        }
        string text = obj.GetType().Name;
        if (text != null)
        {
            if (text == StringDecoder.cx(-2036765751))
            {
                return Obj_FdtVersion(so);
            }
            if (text == StringDecoder.cx(-2036765730))
            {
                return Obj_BusAddress(so);
            }
            if (text == StringDecoder.cx(-2036766673))
            {
                return Obj_CompareInfo(so);
            }
            if (text == StringDecoder.cx(-2036766659))
            {
                return Obj_BusProtocolInfo(so);
            }
        }
        throw new NotSupportedException();
    }

    private static BusAddress Obj_BusAddress(SerializationInfo ca)
    {
        string busInformationXml = (string)GetValueOrFallback(ca, StringDecoder.cx(-2036765762),
            StringDecoder.cx(-2036766697), typeof(string));
        string busAddressString = (string)GetValueOrFallback(ca, StringDecoder.cx(-2036765818),
            StringDecoder.cx(-2036766612), typeof(string));
        BusAddress busAddress = new BusAddress(busInformationXml, busAddressString);
        bool flag;
        try
        {
            flag = (bool)GetValueOrFallback(ca, StringDecoder.cx(-2036766654),
                StringDecoder.cx(-2036766634), typeof(bool));
        }
        catch (SerializationException)
        {
            flag = false;
        }

        busAddress.IsActiveBusAddress = flag;
        return busAddress;
    }

    private static FDTVersion Obj_FdtVersion(SerializationInfo ca)
    {
        int major = (int)GetValueOrFallback(ca, StringDecoder.cx(-2036765762),
            StringDecoder.cx(-2036766548),
            typeof(int));
        int minor = (int)GetValueOrFallback(ca, StringDecoder.cx(-2036765818),
            StringDecoder.cx(-2036766535),
            typeof(int));
        int release = (int)GetValueOrFallback(ca, StringDecoder.cx(-2036765713),
            StringDecoder.cx(-2036766582),
            typeof(int));
        int build = (int)GetValueOrFallback(ca, StringDecoder.cx(-2036766571),
            StringDecoder.cx(-2036766563),
            typeof(int));
        return new FDTVersion(major, minor, release, build);
    }

    private static CompareInfo Obj_CompareInfo(SerializationInfo ca)
    {
        return CompareInfo.GetCompareInfo((int)ca.GetValue(StringDecoder.cx(-2036766482),
            typeof(int)));
    }

    private object Obj_BusProtocolInfo(SerializationInfo ca)
    {
        BusProtocolInfo.PhysicalLayerInfo[] array = null;
        string text = null;
        string text2 = null;
        SerializationInfoEnumerator enumerator = ca.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            if (current.Value is string text3)
            {
                if (GuidConverter.CheckGuidFormat(text3))
                {
                    text = text3;
                }
                else
                {
                    text2 = text3;
                }
            }

            if (current.ObjectType == typeof(BusProtocolInfo.PhysicalLayerInfo[]) &&
                current.Value != null)
            {
                array = (BusProtocolInfo.PhysicalLayerInfo[])current.Value;
            }
        }

        return new BusProtocolInfo(text, text2, array);
    }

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

    private static void Write_BusAddress(SerializationInfo ca, BusAddress busAddress)
    {
        ca.AddValue(StringDecoder.cx(-2036765762), busAddress.BusInformationXml);
        ca.AddValue(StringDecoder.cx(-2036765818), busAddress.BusAddressString);
        ca.AddValue(StringDecoder.cx(-2036766654), busAddress.IsActiveBusAddress);
    }

    private static void Write_FdtVersion(SerializationInfo ca, FDTVersion version)
    {
        ca.AddValue(StringDecoder.cx(-2036765762), version.Major);
        ca.AddValue(StringDecoder.cx(-2036765818), version.Minor);
        ca.AddValue(StringDecoder.cx(-2036765713), version.Release);
        ca.AddValue(StringDecoder.cx(-2036766571), version.Build);
    }

    private static void Write_BusProtocolInfo(SerializationInfo ca, BusProtocolInfo protocolInfo)
    {
        ca.AddValue(StringDecoder.cx(-2036765762), protocolInfo.FdtUuid);
        ca.AddValue(StringDecoder.cx(-2036765818), protocolInfo.HumanReadableName);
        ca.AddValue(StringDecoder.cx(-2036765713), protocolInfo.PhysicalLayerInfos);
    }
}
