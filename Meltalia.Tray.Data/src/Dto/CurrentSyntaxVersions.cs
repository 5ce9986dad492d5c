/*
 * Syntax version numbers for the content and parameter DTOs, held as constants, so referencing
 * assemblies copy the values when they are built.
 */
namespace Meltalia.Tray.Data.Dto
{
    public static class CurrentSyntaxVersions
    {
        // Content dto versions
        public const uint PublicationCurrentSyntaxVersion = 8;
        public const uint DefinitionCurrentSyntaxVersion = 6;
        public const uint ResponseCurrentSyntaxVersion = 2;

        // Parameter dtos versions
        public const uint CustomizationCurrentSyntaxVersion = 2;
        public const uint BrandingCurrentSyntaxVersion = 2;
    }
}
