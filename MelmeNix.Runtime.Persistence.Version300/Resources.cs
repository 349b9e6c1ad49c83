/// <summary>
/// Holds fixed message texts: one formats an FDT version into {0}, and one states the public key
/// token rule. AppResources splits one message around a quoted assembly name.
/// </summary>
internal static class Resources
{
    internal const string ERR_FDT_UNKNOWN_DEVICE_TYPE = "No device type information is known for FDT version {0}.";
    internal const string EXCEPTION_SERIALIZATION_BINDER_BUILDER_INVALID_PUBLIC_KEY_TOKEN = "The public key token must be 8 bytes written as hex digits.";
}

internal static class AppResources
{
    internal const string EXCEPTION_PUBLIC_KEY_TOKEN_CHECK = "The assembly '";
    internal const string EXCEPTION_PUBLIC_KEY_TOKEN_CHECK_WHERE = "' has no public key token, but the binding policy checks public key tokens.";
}
