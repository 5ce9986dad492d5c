#if WINDOWS


#region ***** IMPORTS *****
#nullable enable

using System.Security.Principal;

#endregion


namespace Valbelia.Sessions.WindowsIdentityServices
{
    internal interface IWisApi
    {
        string CurrentUserSid { get; }
    }
}


#endif
