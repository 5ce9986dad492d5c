/*
 * Bundles the branding and timing settings of a publication tray: theme, button colour, logo
 * bytes, do-not-disturb and protection periods, final logo choice and a hash. Instances cannot
 * change after construction, and Default supplies the fallback set built from the private
 * constants below.
 */
using System;

namespace Meltalia.Tray.Domain.Publications
{
  public class Customization
  {
    private const string DefaultButtonBackgroundColour = "#4C4C4C";
    private const string DefaultTheme = "dark";
    private const byte[] DefaultLogo = null;
    private const string DefaultHash = "";
    private static readonly TimeSpan DefaultDoNotDisturbPeriod = TimeSpan.FromHours(6);
    private static readonly TimeSpan DefaultNonNegotiableProtectionPeriod = TimeSpan.FromMinutes(20);
    private static readonly FinalLogo DefaultFinalLogo = FinalLogo.PoweredByMeltalia;

    /// <summary>
    /// Built once at type initialization from those constants: a dark theme, a six-hour
    /// do-not-disturb period, a twenty-minute protection period and no logo bytes.
    /// </summary>
    public static Customization Default { get; } = new Customization(
      DefaultTheme,
      DefaultButtonBackgroundColour,
      DefaultLogo,
      DefaultDoNotDisturbPeriod,
      DefaultNonNegotiableProtectionPeriod,
      DefaultFinalLogo,
      DefaultHash);

    public Customization(string theme,
                         string buttonBackgroundColour,
                         byte[] logo,
                         TimeSpan doNotDisturbPeriod,
                         TimeSpan nonNegotiableProtectionPeriod,
                         FinalLogo finalLogo,
                         string hash)
    {
      Theme = theme;
      ButtonBackgroundColour = buttonBackgroundColour;
      Logo = logo;
      DoNotDisturbPeriod = doNotDisturbPeriod;
      NonNegotiableProtectionPeriod = nonNegotiableProtectionPeriod;
      FinalLogo = finalLogo;
      Hash = hash;
    }

    public string Theme { get; }

    public string ButtonBackgroundColour { get; }

    public byte[] Logo { get; }

    public TimeSpan DoNotDisturbPeriod { get; }

    public TimeSpan NonNegotiableProtectionPeriod { get; }

    public FinalLogo FinalLogo { get; }

    public string Hash { get; }
  }
}
