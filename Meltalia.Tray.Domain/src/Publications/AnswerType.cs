/*
 * Kinds of answer a question accepts: single, multiple, scale or NPS.
 */
using Meltalia.Tray.Data.Dto.Publications;

namespace Meltalia.Tray.Domain.Publications
{
    public enum AnswerType
    {
        SingleAnswer,
        MultipleAnswer,
        Scale,
        NPS
    }
}
