/*
 * Two segment names kept as string constants.
 */
namespace Peltafen.Compliance.Segments
{
    public static class SegmentNames
    {
        public const string BCCHECK_SEGMENT_NAME = "BCCheck";
        public const string BCCHECK_AMOUNT_SEGMENT_NAME = "BCCheckAmount";
    }
}
