/*
 * Internal contract behind the service: parsed show definitions come in, responses for a request
 * id go out, and it is disposable.
 */
using Meltalia.Tray.Data.Dto.Publications;
using System;
using System.Reactive;

namespace Meltalia.Tray.Remediation.Services.Internals.Protocol
{
    interface IRemediationProtocol : IDisposable
    {
        IObservable<ShowDef> ShowDefinitionObservable { get; }

        IObservable<Unit> SendResponse(string requestId, Response response);
    }
}
