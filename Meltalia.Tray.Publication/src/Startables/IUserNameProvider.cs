/*
 * Internal contract exposing a user name as an Option that may be empty.
 */
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Publication.Startables
{
    interface IUserNameProvider
    {
        Option<string> UserName { get; }
    }
}
