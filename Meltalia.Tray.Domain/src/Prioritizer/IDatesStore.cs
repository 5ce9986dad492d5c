/*
 * Stores one DateTime per string id, returns it as an Option, and KeepOnly keeps just the given
 * ids.
 */
using System;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Prioritizer
{
    public interface IDatesStore
    {
        void Store(string id, DateTime dateTime);
        Option<DateTime> Retrieve(string id);
        void KeepOnly(string[] id);
    }
}
