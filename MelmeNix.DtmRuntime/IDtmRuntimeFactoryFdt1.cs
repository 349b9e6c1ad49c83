/*
 * Declares the FDT1 runtime factory, adding creation of a schema installer and a custom bus
 * address provider, plus a string-to-string XML normalisation.
 */
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.DtmRuntime
{
    public interface IDtmRuntimeFactoryFdt1 : IDtmRuntimeFactory, IRuntimeFactoryFdt1
    {
        IDtmSchemaInstaller CreateDtmSchemaInstaller(IBaseAspects baseAspects, string fdtXmlSchemaPath);

        ICustomBusAddressProviderFdt1 CreateCustomBusAddressProvider(ICustomBusAddressProviderFdt1 externalAddressProvider);

        string GetNeutralFormOfXml(string xmlString);
    }
}
