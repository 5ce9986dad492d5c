/*
 * Reads the Windows security identifier of the account running this process, either as an object
 * or as a trimmed string.
 */
namespace Meltalia.Tray.Infrastructure.Helpers
{
    using System.Security.Principal;

    public static class UserIdHelpers
    {
        public static SecurityIdentifier GetUserId()
        {
            return WindowsIdentity.GetCurrent().User;
        }

        public static string GetUserIdString()
        {
            return GetUserId().ToString().Trim();
        }
    }
}
