using System;

namespace Meltalia.Tray.Utils.Helpers
{
    /// <summary>
    /// Marks a field or parameter that never holds null.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
