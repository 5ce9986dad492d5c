/*
 * Schedule settings as XML attributes: an IsCsm flag and four long integers for start, end,
 * recurrence and quiet period.
 */
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public class ScheduleDto
    {
        [XmlAttribute]
        public bool IsCsm { get; set; }

        [XmlAttribute]
        public long StartDate { get; set; }

        [XmlAttribute]
        public long EndDate { get; set; }

        [XmlAttribute]
        public long Recurrence { get; set; }

        [XmlAttribute]
        public long QuietPeriod { get; set; }
    }
}
