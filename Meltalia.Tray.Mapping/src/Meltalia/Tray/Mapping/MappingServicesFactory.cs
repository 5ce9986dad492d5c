/*
 * Hands out a new ModelsMapper on each call, exposed only as IModelsMapper; IsConfigured is set on
 * the first call.
 */
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Mapping.Services.Internal;

namespace Meltalia.Tray.Mapping
{
  public static class MappingServicesFactory
  {
    private static bool IsConfigured = false;

    public static IModelsMapper CreateModelsMapper()
    {
      if (!IsConfigured)
      {
        IsConfigured = true;
      }
      return new ModelsMapper();
    }
  }
}
