using System;
using System.Reactive.Linq;

namespace Meltalia.Tray.Publication.Services
{
    using Publication = Meltalia.Tray.Domain.Publications.Publication;

    internal partial class RemediationRequestHandler
    {
        /// <summary>
        /// Sends the answers, keyed by labels, back on the remediation pipe with the request id the
        /// tool gave.
        /// </summary>
        private IObservable<Publication> SendResponseFor(Publication p)
        {
            return p.Response.ReplaceIdsWithLabels(p)
                    .UpdateResponse(remediationService.SendResponse, mapper.MapResponseToDto, p.RequestId)
                    .Select(_ => p);
        }
    }
}
