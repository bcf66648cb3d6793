/*
 * Holds the localization source name for notification subjects.
 */
namespace Peltafen.Compliance
{
    public static class ComplianceSettingsConsts
    {
        public const string LocalizationSourceName = "ComplianceSettings";
    }
}
