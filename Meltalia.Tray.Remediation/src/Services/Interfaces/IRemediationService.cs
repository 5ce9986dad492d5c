/*
 * Public contract for receiving show definitions, observing connection loss and sending responses
 * keyed by request id; disposing releases the service.
 */
using Meltalia.Tray.Data.Dto.Publications;
using System;
using System.Reactive;

namespace Meltalia.Tray.Remediation.Services.Interfaces
{
    public interface IRemediationService : IDisposable
    {
        IObservable<ShowDef> ShowDefinitionObservable { get; }

        IObservable<Unit> ConnectionLost { get; }

        IObservable<Unit> SendResponse(string requestId, Response response);
    }
}
