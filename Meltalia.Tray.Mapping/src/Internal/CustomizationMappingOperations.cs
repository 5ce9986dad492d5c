using System;

using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Data.Dto.Publications;
using NLog;
using Meltalia.Tray.Utils.Extensions;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal static class CustomizationMappingOperations
  {
    private static readonly Logger log = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// An unrecognised or empty FinalLogo falls back to FinalLogo.None instead of failing; both the
    /// raw and parsed values are logged so a fallback can be spotted.
    /// </summary>
    public static Customization MapFromDto(this CustomizationResponse.Types.Customization dto)
    {
      // log incoming finalLogo
      var finalLogo = dto.FinalLogo.ParseAsNullableEnum<FinalLogo>().ValueOr(FinalLogo.None);
      CustomizationMappingOperations.log.Info("customization.FinalLogo is {dto.FinalLogo}", dto.FinalLogo);
      CustomizationMappingOperations.log.Info("parsed FinalLogo as enum is {finalLogo.ToString()}", finalLogo.ToString());

      // An empty Logo becomes null rather than an empty array; a missing duration becomes
      // TimeSpan.Zero.
      return new Customization(

        dto.Theme,

        dto.ButtonBackgroundColour,

        dto.Logo == String.Empty ? null :
          Convert.FromBase64String(dto.Logo),

        dto.DoNotDisturbPeriod != null ? dto.DoNotDisturbPeriod.ToTimeSpan() : TimeSpan.Zero,

        dto.NonNegotiableProtectionPeriod != null ? dto.NonNegotiableProtectionPeriod.ToTimeSpan() : TimeSpan.Zero,

        finalLogo,

        dto.Hash

      );
    }
  }
}
