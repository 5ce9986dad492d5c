/*
 * Keeps named timestamps as file-time long values under the current user's tray registry key. When
 * that key is null, storing and cleaning do nothing and reading returns an empty option.
 */
namespace Meltalia.Tray.Domain.Prioritizer {
  using System;
  using System.Linq;
  using Microsoft.Win32;
  using Meltalia.Tray.Utils.Autofac;
  using Meltalia.Tray.Utils.Options;
  using Meltalia.Tray.Utils.Registry;
  using NLog;

  [RegisterAsImplementedInterfaces(IsSingleton = true)]
  public class RegistryBasedDatesStore : IDatesStore {
    private static readonly Logger log = LogManager.GetCurrentClassLogger();
    private readonly RegistryKey storeKey = RegistryKeyAccess.CreateOrOpenCurrentUserTrayKey().ValueOrNull();

    public void Store(string id, DateTime dateTime) {
      log.Debug("Storing {dateTime} for id {id} in  registry path {key}", dateTime, id, storeKey?.Name);
      storeKey?.StoreLongValue(id, dateTime.ToFileTime());
    }

    public Option<DateTime> Retrieve(string id) {
      try {
        // The catch covers stored values that DateTime.FromFileTime rejects as out of range; such
        // values are logged and read as absent.
        return storeKey?.GetOptionalValue<long>(id)
                        .Select(value => DateTime.FromFileTime(value).AsOption())
               ?? Option.Empty<DateTime>();
      }
      catch (ArgumentException e) {
        log.Error(e, "Failed to parse date, format incorrect");
        return Option.Empty<DateTime>();
      }
    }

    public void KeepOnly(string[] ids) {
      log.Debug("Cleaning registry and keeping only following values:");
      foreach (var id in ids) {
        log.Debug(id);
      }

      // Deletes every value under the key whose name is not in ids.
      storeKey?.GetValueNames().Except(ids).ForEach(Delete);
    }

    private void Delete(string id) {
      storeKey?.DeleteOptionalValue(id);
    }
  }
}
