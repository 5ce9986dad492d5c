using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    /// <summary>
    /// Stored as "quicky" or "lightning"; any other text fails to deserialize.
    /// </summary>
    public enum TrayDesign
    {
        [XmlEnum("quicky")]
        Quicky,

        [XmlEnum("lightning")]
        Lightning
    }
}
