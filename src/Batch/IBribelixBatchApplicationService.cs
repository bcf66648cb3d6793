/*
 * Adds no members; it only extends IApplicationService.
 */
using Abp.Application.Services;

namespace Peltafen.Compliance.BribelixModule.Batch
{
    public interface IBribelixBatchApplicationService : IApplicationService
    {
    }
}
