/*
 * Declares a disposable contract for a coordinator channel: request methods that return
 * observables of typed replies, and property streams for pushed events such as bye, new
 * publication and publication change.
 */
using System;
using Meltalia.Tray.Data.Dto.Publications;
using System.Reactive;

namespace Meltalia.Tray.Coordinator.Services.Internals.Protocol
{
	internal interface ICoordinatorProtocol : IDisposable
	{
		IObservable<CustomizationResponse> CustomizationRequest(string hash);
		IObservable<Unit> ByeObservable { get; }
		IObservable<PubList> GetPublicationList();
		IObservable<PubDetails> GetPublicationDetails(string publicationId, string requestId);
		IObservable<BrandingResponse> GetBranding(string brandingId);
		IObservable<NewPubNotif> NewPublicationObservable { get; }
		IObservable<PubRespAck> SendPublicationResponse(string requestId, Response response);
		/// <summary>
		/// Uses the same acknowledgement type that SendPublicationResponse returns.
		/// </summary>
		IObservable<PubRespAck> PublicationChangedObservable { get; }
		IObservable<PubDef> GetPublicationDefinition(string publicationId);

	}
}
