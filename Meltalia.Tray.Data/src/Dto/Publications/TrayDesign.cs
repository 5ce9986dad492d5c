using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    /// <summary>
    /// Stored as the XmlEnum text; any other text fails to deserialize.
    /// </summary>
    public enum TrayDesign
    {
        [XmlEnum("quicky")]
        Quicky,

        [XmlEnum("lightning")]
        Lightning,

        [XmlEnum("custom")]
        CUSTOM,

        [XmlEnum("overall")]
        OverAll,

        [XmlEnum("designA")]
        DesignA,

        [XmlEnum("default")]
        @default,

        [XmlEnum("launchpad")]
        Launchpad
    }
}
