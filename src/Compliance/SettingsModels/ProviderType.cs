namespace Peltafen.Compliance.SettingsModels
{
    /// <summary>
    /// The external providers whose refresh is scheduled by QuartzTriggersHelper.
    /// </summary>
    public enum ProviderType
    {
        Bcra,
        CamaraChubut,
        Organizda,
        CheckOne,
        RiesgoOnLine
    }
}
