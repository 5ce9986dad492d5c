using System.Threading.Tasks;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.WinUtils.Ldap;

namespace Meltalia.Tray.Publication.Startables
{
    /// <summary>
    /// Looks the user's first name up once, off the UI thread, when created; the greeting waits
    /// for it only if the lookup is still running.
    /// </summary>
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    internal class UserNameProvider : IUserNameProvider
    {
        private readonly Task<Option<string>> userName = Task.Run(() => LdapOperations.RetrieveUserName());

        public Option<string> UserName => userName.Result;
    }
}
