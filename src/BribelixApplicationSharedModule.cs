using Abp.Modules;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Shared part of the module (DTOs and service interfaces live in this same assembly).
    /// </summary>
    public class BribelixApplicationSharedModule : AbpModule
    {
    }
}
