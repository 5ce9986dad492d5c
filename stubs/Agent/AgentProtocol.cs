// Stand-in for the endpoint agent that starts the tray and talks to it over named pipes: the agent's
// side of the request/reply protocol, answering the tray's messages from the campaigns it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using EndpointProto;
using Google.Protobuf;
using Meltalia.Tray.Data.Dto.Publications;

namespace Agent
{
    /// <summary>
    /// Answers each tray request with the reply the agent gives (same id, the request's user sid, service
    /// "euf", version 1), keeps the responses it receives and builds the messages it pushes on its own.
    /// </summary>
    public class AgentProtocol
    {
        private class Campaign
        {
            public Publication Publication;
            public string RequestUuid;
            public ulong RequestTimestamp;
            public string BrandingUuid;
            // None until the tray sends one: a response must carry a status the tray can parse.
            public Response Response;
        }

        private readonly object sync = new object();
        private readonly List<Campaign> campaigns = new List<Campaign>();
        private readonly Dictionary<string, EngageBranding> brandings = new Dictionary<string, EngageBranding>();
        private readonly List<PubResp> responses = new List<PubResp>();
        private readonly CustomizationResponse.Types.Customization customization;

        /// <summary>
        /// The customization's hash is computed from its content.
        /// </summary>
        public AgentProtocol(CustomizationResponse.Types.Customization customization)
        {
            this.customization = customization.Clone();
            this.customization.Hash = "";
            this.customization.Hash = HashOf(this.customization);
        }

        public string CustomizationHash => customization.Hash;

        /// <summary>
        /// Every pub_resp received, oldest first.
        /// </summary>
        public IReadOnlyList<PubResp> Responses
        {
            get { lock (sync) return responses.ToList(); }
        }

        public void AddBranding(EngageBranding branding)
        {
            lock (sync) brandings[branding.Uuid] = branding;
        }

        /// <summary>
        /// Holds the publication under a new request uuid, which is returned.
        /// </summary>
        public string AddPublication(Publication publication, string brandingUuid = "")
        {
            var campaign = new Campaign
            {
                Publication = publication,
                RequestUuid = Guid.NewGuid().ToString(),
                RequestTimestamp = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                BrandingUuid = brandingUuid
            };
            lock (sync) campaigns.Add(campaign);
            return campaign.RequestUuid;
        }

        /// <summary>
        /// The reply to a tray message, or null for messages the agent does not answer (new_pub_notif_ack,
        /// unknown types, unreadable envelopes).
        /// </summary>
        public GenericMessage Answer(GenericMessage message)
        {
            try
            {
                lock (sync)
                {
                    return Reply(Header.Parser.ParseFrom(message.Header).Type, message.Payload);
                }
            }
            catch (InvalidProtocolBufferException)
            {
                return null;
            }
        }

        private GenericMessage Reply(string type, ByteString payload)
        {
            switch (type)
            {
                case "get_pub_list":
                {
                    var request = GetPubList.Parser.ParseFrom(payload);
                    var reply = new PubList { UserSid = request.UserSid, Id = request.Id };
                    reply.Publications.Add(campaigns.Where(c => !IsFinished(c)).Select(c => new PubList.Types.Pub
                    {
                        PublicationUuid = c.Publication.Uuid,
                        RequestUuid = c.RequestUuid,
                        RequestTimestamp = c.RequestTimestamp,
                        LastResponseStatus = c.Response?.Status ?? "",
                        NumberOfQuestions = (uint)(c.Publication.Definition?.Questions.Count ?? 0),
                        Priority = c.Publication.Definition?.Priority ?? "",
                        Frequency = c.Publication.Definition?.Notification?.Frequency ?? ""
                    }));
                    return ToMessage(reply, "pub_list");
                }
                case "get_pub_details":
                {
                    var request = GetPubDetails.Parser.ParseFrom(payload);
                    var campaign = Find(request.PublicationUuid, request.RequestUuid);
                    return ToMessage(new PubDetails
                    {
                        UserSid = request.UserSid,
                        Id = request.Id,
                        PublicationUuid = request.PublicationUuid,
                        RequestUuid = request.RequestUuid,
                        Definition = IsFinished(campaign) ? null : campaign?.Publication.Definition,
                        Response = campaign?.Response,
                        BrandingUuid = campaign?.BrandingUuid ?? "",
                        BrandingHash = BrandingHashOf(campaign)
                    }, "pub_details");
                }
                case "get_pub_def":
                {
                    var request = GetPubDef.Parser.ParseFrom(payload);
                    var campaign = Find(request.PublicationUuid, null);
                    return ToMessage(new PubDef
                    {
                        UserSid = request.UserSid,
                        Id = request.Id,
                        PublicationUuid = request.PublicationUuid,
                        Definition = campaign?.Publication.Definition,
                        BrandingUuid = campaign?.BrandingUuid ?? "",
                        BrandingHash = BrandingHashOf(campaign)
                    }, "pub_def");
                }
                case "customization_request":
                {
                    // An unchanged hash gets an empty customization: the tray keeps what it has.
                    var request = CustomizationRequest.Parser.ParseFrom(payload);
                    return ToMessage(new CustomizationResponse
                    {
                        UserSid = request.UserSid,
                        Id = request.Id,
                        Customization = request.Hash == customization.Hash ? new CustomizationResponse.Types.Customization() : customization
                    }, "customization_response");
                }
                case "branding_request":
                {
                    var request = BrandingRequest.Parser.ParseFrom(payload);
                    brandings.TryGetValue(request.BrandingUuid, out var branding);
                    return ToMessage(new BrandingResponse
                    {
                        UserSid = request.UserSid,
                        Id = request.Id,
                        Branding = branding,
                        BrandingHash = branding == null ? "" : HashOf(branding)
                    }, "branding_response");
                }
                case "pub_resp":
                {
                    var request = PubResp.Parser.ParseFrom(payload);
                    responses.Add(request);
                    var campaign = Find(request.Response?.PublicationUuid, request.RequestUuid);
                    if (campaign != null && request.Response != null)
                    {
                        campaign.Response = request.Response;
                    }
                    return ToMessage(new PubRespAck
                    {
                        UserSid = request.UserSid,
                        Id = request.Id,
                        PublicationUuid = request.Response?.PublicationUuid ?? "",
                        RequestUuid = request.RequestUuid
                    }, "pub_resp_ack");
                }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Holds the publication and announces it with new_pub_notif.
        /// </summary>
        public GenericMessage NewPublication(string userSid, Publication publication, string brandingUuid = "")
        {
            AddPublication(publication, brandingUuid);
            return ToMessage(new NewPubNotif { UserSid = userSid, Id = NewId(), PublicationUuid = publication.Uuid }, "new_pub_notif");
        }

        public GenericMessage Bye(string userSid)
        {
            return ToMessage(new MessageInfo { UserSid = userSid, Id = NewId() }, "bye");
        }

        /// <summary>
        /// The remediation controller's request to show a held publication under its request uuid.
        /// </summary>
        public GenericMessage ShowDefinition(string userSid, string publicationUuid, bool standalone)
        {
            string requestUuid;
            lock (sync) requestUuid = Find(publicationUuid, null)?.RequestUuid ?? "";
            return ToMessage(new ShowDef
            {
                UserSid = userSid,
                Id = NewId(),
                PublicationUuid = publicationUuid,
                RequestUuid = requestUuid,
                Standalone = standalone
            }, "show_def");
        }

        private Campaign Find(string publicationUuid, string requestUuid)
        {
            return campaigns.LastOrDefault(c => c.Publication.Uuid == publicationUuid && (string.IsNullOrEmpty(requestUuid) || c.RequestUuid == requestUuid));
        }

        // An answered or declined campaign is no longer offered to the tray.
        private static bool IsFinished(Campaign campaign) => campaign?.Response?.Status == "fully" || campaign?.Response?.Status == "declined";

        private string BrandingHashOf(Campaign campaign)
        {
            return campaign != null && brandings.TryGetValue(campaign.BrandingUuid, out var branding) ? HashOf(branding) : "";
        }

        private static string NewId() => Guid.NewGuid().ToString();

        private static string HashOf(IMessage message)
        {
            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(message.ToByteArray())).Replace("-", "").ToLowerInvariant();
            }
        }

        private static GenericMessage ToMessage(IMessage payload, string type)
        {
            return new GenericMessage
            {
                Version = 1,
                Header = new Header { Service = "euf", Type = type }.ToByteString(),
                Payload = payload.ToByteString()
            };
        }
    }
}
