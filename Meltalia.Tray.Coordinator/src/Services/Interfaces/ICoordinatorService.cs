/*
 * Pushed messages and request replies are both exposed as observables, so callers compose them
 * with Rx operators; the three properties are streams, and each of the six methods yields one
 * request's reply type.
 */
using System;
using System.Reactive;
using Meltalia.Tray.Data.Dto.Publications;

namespace Meltalia.Tray.Coordinator.Services.Interfaces
{
	/// <summary>
	/// The tray's requests to the coordinator and the messages it pushes on its own.
	/// </summary>
	public interface ICoordinatorService
	{
		/// <summary>
		/// Unit carries no data; only the arrival of the message matters.
		/// </summary>
		IObservable<Unit> ByeObservable { get; }
		IObservable<PubRespAck> PublicationChangedObservable { get; }
		IObservable<NewPubNotif> NewPublicationObservable { get; }

		IObservable<CustomizationResponse> CustomizationRequest(string hash);
		IObservable<PubList> GetPublicationList();
		IObservable<PubDetails> GetPublicationDetails(string publicationId, string requestId);
		IObservable<BrandingResponse> GetBranding(string brandingId);
		IObservable<PubDef> GetPublicationDefinition(string publicationId);
		/// <summary>
		/// The acknowledgement has the same type that PublicationChangedObservable carries.
		/// </summary>
		IObservable<PubRespAck> SendPublicationResponse(string requestId, Response response);
	}
}
