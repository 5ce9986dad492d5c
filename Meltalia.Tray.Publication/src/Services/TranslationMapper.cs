/*
 * Converts a language entry into a LanguageDto for the validity check. It copies the id, turns the
 * status text into a nullable LanguageStatus, and copies each translation's TId and Value into a
 * list.
 */
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Utils.Extensions;

namespace Meltalia.Tray.Publication.Services
{
    using System.Linq;

    internal static class TranslationMapper
    {
        internal static LanguageDto MapFromLang(this Data.Dto.Publications.Publication.Types.Definition.Types.Lang lang)
        {
            var optionalStatus = lang.Status.ParseAsNullableEnum<LanguageStatus>();
            return new LanguageDto
            {
                Id = lang.Id,
                Status = optionalStatus.HasValue ? optionalStatus.Value : (LanguageStatus?) null,
                Translations = lang.Translations
                    .Select(t => new TextTranslationDto {Id = t.TId, Value = t.Value})
                    .ToList()
            };
        }
    }
}
