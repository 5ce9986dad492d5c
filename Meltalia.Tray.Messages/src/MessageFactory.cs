/*
 * Builds the outgoing publication, customization and branding DTOs. Every factory sets Id from the
 * given Guid and copies the user SID. Guid.ToString() gives the default hyphenated "D" form, 36
 * characters. Requests also carry the syntax versions read from CurrentSyntaxVersions.
 * NewPubNotifAck and PubResp carry no version. Each call returns a new object, and the Guid is
 * supplied by the caller, so identical inputs produce identical Ids.
 */
using Meltalia.Tray.Data.Dto;
using Meltalia.Tray.Data.Dto.Publications;
using System;

namespace Meltalia.Tray.Messages
{
    public static class MessageFactory
    {
        /// <summary>
        /// The hash is passed through unchanged. Only the customization syntax version is
        /// requested.
        /// </summary>
        public static CustomizationRequest CreateCustomizationRequest(string userSid, Guid guid, string hash)
        {
            return new CustomizationRequest()
            {
                Id = guid.ToString(),
                UserSid = userSid,
                Hash = hash,
                RequestedSyntaxVersion = CurrentSyntaxVersions.CustomizationCurrentSyntaxVersion
            };
        }

        public static GetPubList CreateGetPubList(string userSid, Guid guid)
        {
            return new GetPubList()
            {
                Id = guid.ToString(),
                UserSid = userSid,
                RequestedDefinitionSyntaxVersion = CurrentSyntaxVersions.DefinitionCurrentSyntaxVersion,
                RequestedResponseSyntaxVersion = CurrentSyntaxVersions.ResponseCurrentSyntaxVersion
            };
        }

        /// <summary>
        /// Carries two identifiers. Id is this message's own Guid, while RequestUuid is the
        /// caller's requestId, which points at a separate request.
        /// </summary>
        public static GetPubDetails CreateGetPubDetails(string userSid, Guid guid, string publicationId, string requestId)
        {
            return new GetPubDetails()
            {
                Id = guid.ToString(),
                UserSid = userSid,
                PublicationUuid = publicationId,
                RequestedDefinitionSyntaxVersion = CurrentSyntaxVersions.DefinitionCurrentSyntaxVersion,
                RequestedResponseSyntaxVersion = CurrentSyntaxVersions.ResponseCurrentSyntaxVersion,
                RequestUuid = requestId
            };
        }

        /// <summary>
        /// Branding sets SyntaxVersion rather than a Requested… property, unlike the other
        /// requests.
        /// </summary>
        public static BrandingRequest CreateBrandingRequest(string userSid, Guid guid, string brandingId)
        {
            return new BrandingRequest()
            {
                Id = guid.ToString(),
                UserSid = userSid,
                BrandingUuid = brandingId,
                SyntaxVersion = CurrentSyntaxVersions.BrandingCurrentSyntaxVersion
            };
        }

        /// <summary>
        /// An acknowledgement names the publication in PublicationUuid and requests no syntax
        /// version.
        /// </summary>
        public static NewPubNotifAck CreateNewPubNotifAck(string userSid, Guid guid, string publicationId)
        {
            return new NewPubNotifAck
            {
                Id = guid.ToString(),
                UserSid = userSid,
                PublicationUuid = publicationId
            };
        }

        /// <summary>
        /// Echoes requestId as RequestUuid and attaches the caller's response object.
        /// </summary>
        public static PubResp CreatePubResp(string userSid, Guid guid, string requestId, Response response)
        {
            return new PubResp()
            {
                Id = guid.ToString(),
                UserSid = userSid,
                RequestUuid = requestId,
                Response = response
            };
        }

        /// <summary>
        /// Requests only the definition syntax version, whereas GetPubDetails and GetPubList also
        /// request the response version.
        /// </summary>
        public static GetPubDef CreateGetPubDef(string userSid, Guid guid, string publicationId)
        {
            return new GetPubDef
            {
                Id = guid.ToString(),
                UserSid = userSid,
                PublicationUuid = publicationId,
                RequestedDefinitionSyntaxVersion = CurrentSyntaxVersions.DefinitionCurrentSyntaxVersion
            };
        }
    }
}
