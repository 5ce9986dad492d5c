/*
 * Kinds of publication trigger: Investigation, Remediation or RemediationStandalone.
 */
namespace Meltalia.Tray.Domain.Publications
{
    public enum TriggerType
    {
        Investigation,
        Remediation,
        RemediationStandalone
    }
}
