/*
 * Builds the remediation service over an existing server connection; callers see only the
 * interface, and the user id provider is passed through unchanged for use in later responses.
 */
using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Remediation.Services.Interfaces;
using Meltalia.Tray.Remediation.Services.Internals;
using Meltalia.Tray.Remediation.Services.Internals.Protocol;
using System;
using System.Security.Principal;

namespace Meltalia.Tray.Remediation
{
    public static class RemediationServiceFactory
    {
        public static IRemediationService CreateRemediationService(IServerConnection serverConnection, Func<SecurityIdentifier> userIdProvider)
        {
            return new RemediationService(serverConnection, userIdProvider);
        }
    }
}
