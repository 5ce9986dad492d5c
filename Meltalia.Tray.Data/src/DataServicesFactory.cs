/*
 * Hands out new serializer and validator instances, typed only by their interfaces so callers
 * never name the internal classes.
 */
using Meltalia.Tray.Data.Services.Interfaces;
using Meltalia.Tray.Data.Services.Internal;

namespace Meltalia.Tray.Data {
  public static class DataServicesFactory {
    public static IDtoSerializer CreateDtoSerializer() => new DtoSerializer();
    public static IXmlValidator CreateValidator() => new XmlValidator();
  }
}
