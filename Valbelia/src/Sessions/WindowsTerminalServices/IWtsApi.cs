#if WINDOWS


#region ***** IMPORTS *****
#nullable enable

using System.Collections.Generic;
using System.Security.Principal;

using Microsoft.Win32.SafeHandles;

#endregion


namespace Valbelia.Sessions.WindowsTerminalServices
{
    internal interface IWtsApi
    {
        List<SessionInfo> EnumerateSessions();
        bool TryGetTokenUserInformation(int sessionId, out TokenUser tokenUser);
        bool IsConnectStateActive(SessionInfo wtsSessionInfo);
    }
}


#endif
