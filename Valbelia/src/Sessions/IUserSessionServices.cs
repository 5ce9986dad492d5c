#if WINDOWS

#region ***** IMPORTS *****
#nullable enable

using System.Runtime.CompilerServices;

using Microsoft.Win32.SafeHandles;

using Valbelia.Sessions.WindowsIdentityServices;
using Valbelia.Sessions.WindowsTerminalServices;

#endregion

namespace Valbelia.Sessions
{
    internal interface IUserSessionServices
    {
        bool IsOneUserActiveSession(out string error);
        string UserActiveSid { get; }
    }
}

#endif
