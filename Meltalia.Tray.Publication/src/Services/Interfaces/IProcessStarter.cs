/*
 * Contract for starting a process described by a ProcessDef value.
 */
using Meltalia.Tray.Domain.Publications;

namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface IProcessStarter
    {
        void StartProcess(ProcessDef def);
    }
}
