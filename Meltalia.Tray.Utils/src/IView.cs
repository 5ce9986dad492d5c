/*
 * Contract for anything exposing a settable, untyped DataContext object.
 */
namespace Meltalia.Tray.Utils
{
    public interface IView
    {
        object DataContext { get; set; }
    }
}
