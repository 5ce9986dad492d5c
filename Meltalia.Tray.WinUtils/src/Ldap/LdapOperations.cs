/*
 * Reads the current user's given name through account management and returns it trimmed as an
 * Option. After logging one of three expected failures, it returns an empty Option instead.
 */
namespace Meltalia.Tray.WinUtils.Ldap
{
    using System;
    using System.DirectoryServices.AccountManagement;
    using System.IO;
    using NLog;
    using Meltalia.Tray.Utils.Extensions;
    using Meltalia.Tray.Utils.Options;

    public static class LdapOperations
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static Option<string> RetrieveUserName()
        {
            try
            {
                // UserPrincipal.Current looks up the account that runs the process; exceptions
                // other than the three caught below propagate to the caller.
                return UserPrincipal.Current.GivenName.TryTrim();
            }
            catch (InvalidOperationException)
            {
                log.Error("Failed to retrieve user name due to store failure");
            }
            catch (PrincipalException e)
            {
                log.Error(e, "Failed to retrieve user name due to account management services exception");
            }
            catch (FileNotFoundException e)
            {
                log.Error(e, "Failed to retrieve user name due to file not found exception");
            }

            return Option.Empty<string>();
        }
    }
}
