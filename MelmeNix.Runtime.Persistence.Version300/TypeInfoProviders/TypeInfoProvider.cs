/*
 * Base for the per-version type information read from stored device data. Create picks the
 * subclass from the FDT version and has it read its fields from the stream at once.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using Fdt.Dtm;

namespace MelmeNix.Runtime.Persistence.Version300.TypeInfoProviders
{
    public abstract class TypeInfoProvider
    {
        #region Instance Management

        protected TypeInfoProvider()
        {
        }

        public static TypeInfoProvider Create(FDTVersion fdtVersion, IFormatter formatter, Stream stream)
        {
            // FDT 2.x is tested first, so a version reporting both flags gets the 2.x reader; a
            // version matching neither throws NotSupportedException naming it.
            if (fdtVersion.IsFdt2X)
            {
                Fdt2TypeInfoProvider typeInfoProvider = new Fdt2TypeInfoProvider();

                // The returned provider has already consumed its values, leaving the stream
                // positioned after them.
                typeInfoProvider.Deserialize(fdtVersion, formatter, stream);

                return typeInfoProvider;
            }

            if (fdtVersion.IsFdt12X)
            {
                Fdt12XTypeInfoProvider typeInfoProvider = new Fdt12XTypeInfoProvider();

                typeInfoProvider.Deserialize(fdtVersion, formatter, stream);

                return typeInfoProvider;
            }

            throw new NotSupportedException(String.Format(Resources.ERR_FDT_UNKNOWN_DEVICE_TYPE, fdtVersion));
        }

        #endregion Instance Management

        public abstract void Serialize(IFormatter formatter, Stream stream);

        public abstract void Deserialize(FDTVersion fdtVersion, IFormatter formatter, Stream stream);

        #region Instance Methods

        /// <summary>
        /// Each subclass's Deserialize fills this in.
        /// </summary>
        public DtmCategory DtmType { get; protected set; }

        public FDTVersion SupportedFdtVersion { get; protected set; }

        #endregion Instance Methods
    }
}
