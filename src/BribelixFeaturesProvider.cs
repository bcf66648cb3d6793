using Abp.Application.Features;
using Abp.Localization;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Defines the module's feature, off unless a tenant's value enables it, and a parent statistics
    /// feature with one child; the child is usable only when the parent is enabled.
    /// </summary>
    public class BribelixFeaturesProvider : FeatureProvider
    {
        public override void SetFeatures(IFeatureDefinitionContext context)
        {

            context.Create("Bribelix", "false", new FixedLocalizableString("Bribelix"));
            var statistics = context.Create("Bribelix.Statistics", "Estadísticas", new FixedLocalizableString("fa fa-line-chart"));
            statistics.CreateChildFeature("Bribelix.Statistics.Main", "Estadísticas", null, new FixedLocalizableString("Estadísticas"));
        }
    }
}
