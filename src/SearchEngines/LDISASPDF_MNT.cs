namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// ULTIMA NOVEDAD
    /// </summary>
    class LDISASPDF_MNT : ResponseApiField
    { }
}
