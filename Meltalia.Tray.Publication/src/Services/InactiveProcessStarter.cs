/*
 * Implements the process starter without launching anything. Each request is only logged as a
 * warning carrying the definition's file name and arguments.
 */
using NLog;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Helpers;

namespace Meltalia.Tray.Publication.Services
{
  [RegisterAsImplementedInterfaces(IsSingleton = true)]
  internal class InactiveProcessStarter : IProcessStarter
  {
    public void StartProcess([NotNull] ProcessDef def)
    {
      log.Warn("Request to launch process {ProcessDef}, but process launching is disabled in this version", new {def.FileName, def.Arguments});
    }

    private static readonly Logger log = LogManager.GetCurrentClassLogger();
  }
}
