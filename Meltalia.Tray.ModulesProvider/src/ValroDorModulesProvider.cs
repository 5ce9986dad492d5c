/*
 * Exposes three module types through IModulesProvider, yielding them lazily in a fixed order.
 */
using System;
using System.Collections.Generic;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Access;
using Meltalia.Tray.Notification;
using Meltalia.Tray.Publication;

namespace Meltalia.Tray.ModulesProvider
{
    public class ValroDorModulesProvider : IModulesProvider
    {
        public IEnumerable<Type> Modules
        {
            get
            {
                // Each enumeration reruns this iterator and yields Type objects, not instances, in
                // this order.
                yield return typeof(AccessModule);
                yield return typeof(PublicationModule);
                yield return typeof(NotificationModule);
            }
        }
    }
}
