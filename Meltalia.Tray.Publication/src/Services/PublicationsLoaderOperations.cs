/*
 * Helpers for loading publications and sending responses. They map server DTOs into domain
 * publications, translated to the current UI language, and into publication infos. They also map
 * domain responses back to DTOs for sending, drive a periodic refresh, and compare publications by
 * identity. Mapping failures are logged and become an empty option or a failing observable instead
 * of a thrown exception; which exception types are caught differs per method.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using NLog;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Exceptions;
using Meltalia.Tray.Domain.Flow;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Utils.Extensions;
using Meltalia.Tray.Utils.Options;

using System.Reactive;
using Meltalia.Tray.Domain.Responses;
using TriggerType = Meltalia.Tray.Domain.Publications.TriggerType;

namespace Meltalia.Tray.Publication.Services
{
    public static class PublicationsLoaderOperations
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Mapping and the call to the send function run synchronously here. Serialization or
        /// mapping exceptions raised during them are returned as an observable that fails on
        /// subscription. Other exceptions, and errors raised later by the returned observable, pass
        /// through. The two overloads differ only in whether the request id is handed to the send
        /// function.
        /// </summary>
        public static IObservable<Unit> UpdateResponse(this Domain.Responses.Response response,
                                                       Func<string, Data.Dto.Publications.Response, IObservable<Unit>> createFeedbackResponse,
                                                       Func<Domain.Responses.Response, Data.Dto.Publications.Response> mapResponse,
                                                       string requestId)
        {
            try
            {
                return createFeedbackResponse(requestId, mapResponse(response));
            }
            catch (Exception ex) when (ex is SerializationException || ex is MappingException)
            {
                log.Error(ex, "Failed to update response: {message}", ex.Message);
                return Observable.Throw<Unit>(ex);
            }
        }

        public static IObservable<Unit> UpdateResponse(this Domain.Responses.Response response,
                                                       Func<Data.Dto.Publications.Response, IObservable<Unit>> createFeedbackResponse,
                                                       Func<Domain.Responses.Response, Data.Dto.Publications.Response> mapResponse)
        {
            try
            {
                return createFeedbackResponse(mapResponse(response));
            }
            catch (Exception ex) when (ex is SerializationException || ex is MappingException)
            {
                log.Error(ex, "Failed to update response: {message}", ex.Message);
                return Observable.Throw<Unit>(ex);
            }
        }

        /// <summary>
        /// Calls refresh(false) immediately on subscription, then refresh(true) every
        /// refreshPeriod. Interval yields 0, 1, 2…, which are shifted to 1, 2, 3…, so the
        /// StartWith(0) value is the only one that maps to false. Switch drops a refresh still
        /// running when the next tick arrives, so at most one is live. An error from any refresh
        /// ends the whole periodic refresh, and disposing the returned subscription stops the
        /// timer.
        /// </summary>
        public static IDisposable StartPeriodicRefresh(Func<bool, IObservable<Unit>> refresh,
                                                       TimeSpan refreshPeriod,
                                                       IScheduler scheduler)
        {
            return Observable
                .Interval(refreshPeriod, scheduler)
                .Select(l => l + 1)
                .StartWith(0)
                .Select(l => refresh(l > 0))
                .Switch()
                .Subscribe();
        }

        /// <summary>
        /// Entries that fail to map are dropped, so the array can be shorter than the input list;
        /// the rest keep their order.
        /// </summary>
        public static PublicationInfo[] CreatePublicationsInfo(this PubList publicationList, Func<PubList.Types.Pub, PublicationInfo> mapPublicationInfo)
        {
            return
                publicationList.Publications
                    .Select(p => CreatePublicationInfo(p, mapPublicationInfo))
                    .SelectWithValue()
                    .ToArray();
        }

        /// <summary>
        /// Catches every exception, not only mapping ones, so one bad entry cannot abort the whole
        /// list; it is logged and becomes empty.
        /// </summary>
        static Option<PublicationInfo> CreatePublicationInfo(PubList.Types.Pub publicationInfo, Func<PubList.Types.Pub, PublicationInfo> mapPublicationInfo)
        {
            try
            {
                return mapPublicationInfo(publicationInfo).AsOption();
            }
            catch (Exception ex)
            {
                log.Error(ex, "Failed to deserialize publication info: {message}", ex.Message);
                return Option.Empty<Domain.Publications.PublicationInfo>();
            }
        }

        /// <summary>
        /// A null definition yields an empty option without calling the mapper or reportError. Only
        /// serialization and mapping exceptions are caught; they are logged and passed to the
        /// optional reportError callback, and other exceptions propagate. The result is translated
        /// with the current UI culture's two-letter ISO code, for example "de" for de-CH.
        /// </summary>
        public static Option<Domain.Publications.Publication> CreatePublication(this PubDetails publicationDetails,
                                                                         TriggerType trigger,
                                                                         Utils.Extensions.Func<Data.Dto.Publications.Publication.Types.Definition, string, string, TriggerType, string, string, Data.Dto.Publications.Response, Domain.Publications.Publication> mapPublication,
                                                                         Action<string, Exception> reportError = null)
        {
            if (publicationDetails.Definition == null)
            {
                return Option.Empty<Domain.Publications.Publication>();
            }

            try
            {
                var publicationResult = mapPublication(publicationDetails.Definition,
                                                       publicationDetails.PublicationUuid,
                                                       publicationDetails.RequestUuid,
                                                       trigger,
                                                       publicationDetails.BrandingUuid,
                                                       publicationDetails.BrandingHash,
                                                       publicationDetails.Response)
                                                       .AsOption();

                // An empty mapping result is returned as is and skips translation.
                return publicationResult.HasValue ? TranslationHelper.Translate(publicationResult.Value, publicationDetails.Definition, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).AsOption()
                                                  : publicationResult;
            }
            catch (Exception ex) when (ex is SerializationException || ex is MappingException)
            {
                log.Error(ex, "Failed to deserialize publication: {message}", ex.Message);
                reportError?.Invoke("Failed to deserialize publication: " + ex.Message, ex);
                return Option.Empty<Domain.Publications.Publication>();
            }
        }

        /// <summary>
        /// Unlike the PubDetails overload, this one takes the request id from the caller, gives the
        /// mapper no response, and catches every exception, returning empty.
        /// </summary>
        public static Option<Domain.Publications.Publication> CreatePublication(this PubDef publicationDefinition,
                                                                   string requestId,
                                                                   TriggerType trigger,
                                                                   Utils.Extensions.Func<Data.Dto.Publications.Publication.Types.Definition, string, string, TriggerType, string, string, Domain.Publications.Publication> mapPublicationInfo)
        {
            try
            {
                var publication = publicationDefinition.Definition.AsOption()
                        .Select(def => mapPublicationInfo(def, publicationDefinition.PublicationUuid, requestId, trigger, publicationDefinition.BrandingUuid, publicationDefinition.BrandingHash));

                // Translation runs only when mapping produced a publication.
                publication = publication.Select(pub => TranslationHelper.Translate(pub, publicationDefinition.Definition, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

                return publication;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Failed to deserialize publication info: {message}", ex.Message);
                return Option.Empty<Domain.Publications.Publication>();
            }
        }

        /// <summary>
        /// Identity is the pair of publication id and request id, so the same publication under two
        /// requests counts as different.
        /// </summary>
        public static bool IsSameAs(this PublicationInfo pi, Domain.Publications.Publication p)
        {
            return pi.PublicationId == p.PublicationId && pi.RequestId == p.RequestId;

        }

        public static bool IsSameAs(this Domain.Publications.Publication p1, Domain.Publications.Publication p2)
        {
            return p1.PublicationId == p2.PublicationId && p1.RequestId == p2.RequestId;
        }

    }
}
