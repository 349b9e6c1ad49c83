using System;

namespace PWUtil5
{
    /// <summary>
    /// New GUID strings in the frame's upper-case form.
    /// </summary>
    public static class clsGuid
    {
        public static string GetGuid(bool withBraces)
        {
            return Guid.NewGuid().ToString(withBraces ? "B" : "D").ToUpperInvariant();
        }
    }
}
