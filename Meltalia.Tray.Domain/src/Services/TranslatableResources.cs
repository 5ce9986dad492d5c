/*
 * Supplies localized UI strings from the assembly's embedded resources for one culture, with a
 * provider that turns a language name into a culture and keeps one resources object per culture.
 * Each property looks its key up through ResourceManager on access, and every instance the
 * provider creates shares its single ResourceManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Utils.Extensions;

namespace Meltalia.Tray.Domain.Services
{
  internal class TranslatableResources : ITranslatableResources
  {
    private readonly ResourceManager resourceManager;

    public TranslatableResources(ResourceManager resourceManager, CultureInfo cultureInfo)
    {
      this.resourceManager = resourceManager;
      CultureInfo          = cultureInfo;
    }

    public CultureInfo CultureInfo { get; }

    public string Show => GetDisplayText("Show");

    public string ShowNow => GetDisplayText("ShowNow");

    public string NotNow => GetDisplayText("NotNow");

    public string WhenToRemind => GetDisplayText("WhenToRemind");

    public string Never => GetDisplayText("Never");

    public string Later => GetDisplayText("Later");

    public string PendingMessages => GetDisplayText("PendingMessages");

    public string NoNewMessages => GetDisplayText("NoNewMessages");

    public string Ok => GetDisplayText("Ok");

    public string NotAtAllLikely => GetDisplayText("NotAtAllLikely");

    public string ExtremelyLikely => GetDisplayText("ExtremelyLikely");

    public string SelectAsMany => GetDisplayText("SelectAsMany");

    public string WantToRemindLater => GetDisplayText("WantToRemindLater");

    public string IfYouChooseNo => GetDisplayText("IfYouChooseNo");

    public string RemindMeLater => GetDisplayText("RemindMeLater");

    public string YesRemindMeLater => GetDisplayText("YesRemindMeLater").ToUpper();

    public string NoCloseIt => GetDisplayText("NoCloseIt").ToUpper();

    public string Back => GetDisplayText("Back");

    /// <summary>
    /// ResourceManager falls back through parent cultures to the neutral resources when the exact
    /// culture lacks a key.
    /// </summary>
    private string GetDisplayText(string resourceName)
      => resourceManager.GetString(resourceName, CultureInfo);
  }

  public class TranslatableResourcesProvider : ITranslatableResourcesProvider
  {
    private readonly Dictionary<CultureInfo, ITranslatableResources> translatableResourcesDic = new();
    private readonly ResourceManager resourceManager;

    /// <summary>
    /// The base name must match the embedded resources' manifest name in this assembly, or lookups
    /// fail.
    /// </summary>
    public TranslatableResourcesProvider() => resourceManager = new ResourceManager("Meltalia.Tray.Domain.Properties.Resources", Assembly.GetExecutingAssembly());

    public ITranslatableResources GetTranslatableResources(string languageName)
    {
      CultureInfo cultureInfo;

      // Any failure, such as an unknown or null language name, falls back to the current UI
      // culture instead of propagating.
      try
      {
        cultureInfo = CultureInfo.GetCultureInfo(languageName);
      }
      catch (Exception)
      {
        cultureInfo = CultureInfo.CurrentUICulture;
      }

      return GetTranslatableResources(cultureInfo);
    }

    /// <summary>
    /// CurrentUICulture is read on each call, so the default follows changes to the thread's UI
    /// culture.
    /// </summary>
    public ITranslatableResources GetDefaultTranslatableResources() => GetTranslatableResources(CultureInfo.CurrentUICulture);

    /// <summary>
    /// The dictionary is the per-culture store handed to the helper; the lambda builds a
    /// TranslatableResources sharing the provider's ResourceManager.
    /// </summary>
    private ITranslatableResources GetTranslatableResources(CultureInfo cultureInfo)
      => translatableResourcesDic.GetOptionalValueOrRetrieveAndStore(cultureInfo, () => new TranslatableResources(resourceManager, cultureInfo));
  }
}
