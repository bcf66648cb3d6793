using Abp.Application.Features;

namespace Peltafen.Compliance.BribelixModule
{
    /// <summary>
    /// Defines a parent statistics feature with one child; the child is usable only when the parent
    /// is enabled.
    /// </summary>
    public class BribelixFeaturesProvider : FeatureProvider
    {
        public override void SetFeatures(IFeatureDefinitionContext context)
        {

            var statistics = context.Create("Bribelix.Statistics", "Estadísticas", "fa fa-line-chart");
            statistics.CreateChildFeature("Bribelix.Statistics.Main", "Estadísticas", null, "Estadísticas");
        }
    }
}
