/*
 * Message services, written lower-case into each header's Service string.
 */
namespace Meltalia.Tray.Comm.Model
{
    public enum Service
    {
        Euf,
        System,
        Coordinator,
        RaCoardinatorController
    }
}
