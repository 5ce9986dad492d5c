/*
 * Choice of logo for the end of a publication: PoweredByMeltalia or None.
 */
namespace Meltalia.Tray.Domain.Publications
{
    public enum FinalLogo
    {
        PoweredByMeltalia,
        None
    }
}
