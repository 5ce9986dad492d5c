/*
 * Language state, written to XML as the XmlEnum text "valid" or "missingTranslation"; any other
 * text fails to deserialize.
 */
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public enum LanguageStatus
    {
        [XmlEnum("valid")]
        Valid,

        [XmlEnum("missingTranslation")]
        MissingTranslation
    }
}
