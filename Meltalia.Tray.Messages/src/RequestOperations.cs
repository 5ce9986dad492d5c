/*
 * Sends outgoing request messages through injected write and subscribe functions and returns
 * observables over the outcome. WriteRequest writes, waits for responses under a timeout that
 * grows with each attempt, and resends after a timeout while shouldRetryFunc accepts the message
 * id. WriteRequestAndForget only writes and logs.
 */
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Utils;
using NLog;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Meltalia.Tray.Messages
{
    public static class RequestOperations
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Timeout for waiting on a response, by attempt number: 0 gives 2 minutes, 1 gives 5, and
        /// any later attempt gives 10.
        /// </summary>
        internal static TimeSpan WriteRetryBackoffStrategy(int n)
        {
            int minutes;
            // Negative attempt numbers also fall to default and get 10 minutes.
            switch (n)
            {
                case 0:
                    minutes = 2;
                    break;
                case 1:
                    minutes = 5;
                    break;
                default:
                    minutes = 10;
                    break;
            }
            return TimeSpan.FromMinutes(minutes);
        }

        public static IObservable<IncomingMessage> WriteRequest(this EndpointProto.GenericMessage request,
                                                                Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage,
                                                                Func<EndpointProto.GenericMessage, IObservable<IncomingMessage>> subscribeToResponse,
                                                                Func<string, bool> shouldRetryFunc,
                                                                IScheduler timerScheduler,
                                                                int retryCount)
        {
            // Header and payload are read once, when WriteRequest is called rather than on
            // subscription, so a deserialization failure throws from this call. info.Id is also
            // the id handed to shouldRetryFunc.
            var header = request.Header.Deserialize<EndpointProto.Header>();
            var info = request.Payload.Deserialize<MessageInfo>();

            // attempt lives in this closure, so it keeps counting across every retry and every
            // subscriber of the returned observable: the first send waits 2 minutes, the first
            // resend 5, and each later one 10.
            var attempt = 0;
            // Defer rebuilds the stream on every retry, so each resend writes the request again
            // and takes the next timeout from the attempt counter.
            return Observable.Defer(() =>
                                    {
                                        // The timeout covers the write and the wait for responses
                                        // together. The retry filter only accepts a
                                        // TimeoutException for which shouldRetryFunc accepts
                                        // info.Id, and its delay is zero, so the only wait between
                                        // sends is the timeout itself.
                                        return writeMessage(request)
                                               .Do(_ => log.Info("Successfully written request {request}", new { request = header.Type, info.Id }))
                                               .SelectMany(_ => subscribeToResponse(request).Do(response => log.Info("Received response {response}", new { response = response.Header.Type, response.Id })))
                                               .Timeout(WriteRetryBackoffStrategy(attempt++), timerScheduler)
                                               .DoUponException<IncomingMessage, TimeoutException>(ex => log.Error("Request {request} did not generate any response, will attempt sending it again", new { request = header.Type, info.Id }));
                                    }).RetryWithBackoffStrategy(retryCount, n => TimeSpan.Zero, ex => ex is TimeoutException && shouldRetryFunc(info.Id), timerScheduler);
        }

        /// <summary>
        /// Writes once and logs the success. No response is awaited and nothing is resent.
        /// </summary>
        public static IObservable<Unit> WriteRequestAndForget(this EndpointProto.GenericMessage request, Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage)
        {
            // As in WriteRequest, these are read at call time and only feed the log line.
            var header = request.Header.Deserialize<EndpointProto.Header>();
            var info = request.Payload.Deserialize<MessageInfo>();
            // Create defers the write until subscription, so each subscriber triggers its own
            // write.
            return Observable.Create<Unit>(o => writeMessage(request).Do(_ => log.Info("Successfully written request {request}", new { request = header.Type, info.Id }))
                                                                      .Subscribe(o));
        }
    }
}
