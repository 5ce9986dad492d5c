/*
 * Adds a generic Map extension that runs AutoMapper's static Mapper and turns its
 * AutoMapperMappingException into MappingException for TSource; other exceptions pass through
 * unchanged.
 */
using AutoMapper;

using Meltalia.Tray.Mapping.Services.Interfaces;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal static class MappingOperations
  {
    public static TDest Map<TSource, TDest>(this TSource source)
    {
      try
      {
        return Mapper.Map<TSource, TDest>(source);
      }
      catch (AutoMapperMappingException ex)
      {
        throw new MappingException(typeof(TSource), ex);
      }
    }
  }
}
