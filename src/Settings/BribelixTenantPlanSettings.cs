namespace Peltafen.Compliance.BribelixModule.Settings
{
    /// <summary>
    /// The tenant's plan settings; GetPlanSettings gives none.
    /// </summary>
    public class BribelixTenantPlanSettings
    {
    }
}
