// Stand-in for the FDT 2 scan schema transformer (Fdt.Transformers) of the FDT common libraries: reads the
// device identifications of an FDT 1.x scan response by the element names of the FDT scan identification schemas.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Fdt.Dtm;

namespace Fdt.Transformers
{
    public class FdtXmlTransformationException : Exception
    {
        public FdtXmlTransformationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class FdtScanSchemaTransformer2
    {
        private static readonly string[] ManufacturerElements = { "IdManufacturer" };
        private static readonly string[] DeviceTypeElements = { "IdTypeID", "IdProductCode", "IdDeviceType" };
        private static readonly string[] SoftwareRevisionElements = { "IdSoftwareRevision", "IdRevision" };
        private static readonly string[] HardwareRevisionElements = { "IdHardwareRevision" };

        /// <summary>One DeviceIdentInfo per ScanIdentification element (or for the root element when it is one).</summary>
        public IEnumerable<DeviceIdentInfo> CreateDeviceIdentInfoFromXML(string xml)
        {
            XElement root;
            try
            {
                root = XElement.Parse(xml);
            }
            catch (XmlException ex)
            {
                throw new FdtXmlTransformationException(ex.Message, ex);
            }
            IEnumerable<XElement> scans = root.Name.LocalName == "ScanIdentification" ? new[] { root } : root.Descendants().Where(e => e.Name.LocalName == "ScanIdentification");
            return scans.Select(scan => new DeviceIdentInfo()
            {
                ManufacturerId = Read(scan, ManufacturerElements),
                DeviceTypeId = Read(scan, DeviceTypeElements),
                SoftwareRevision = Read(scan, SoftwareRevisionElements),
                HardwareRevision = Read(scan, HardwareRevisionElements),
            }).ToList();
        }

        private static IdentAttribute Read(XElement scan, string[] names)
        {
            XAttribute value = scan.Elements().Where(e => names.Contains(e.Name.LocalName)).Select(e => e.Attributes().FirstOrDefault()).FirstOrDefault(a => a != null);
            return value == null ? null : new IdentAttribute() { MinVersion = value.Value, MaxVersion = value.Value };
        }
    }
}

namespace Fdt.Frame.ImportExport
{
    public class Fdt2DtmNode : DtmNode
    {
    }

    public class Fdt3DtmNode : DtmNode
    {
    }
}
