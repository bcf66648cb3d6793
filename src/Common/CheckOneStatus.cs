/*
 * Numbered states of a check; CreateOrUpdateCheckOne marks each saved check Processed.
 */
namespace Peltafen.Compliance.BribelixModule.Common
{
    public enum CheckOneProcessingStatus
    {
        Pending = 1,
        SegmentPending = 2,
        AmountPending = 3,
        Processed = 4
    }

    public enum CheckOneCBCSegmentStatus
    {
        None = 0,
        Pending = 1,
        Segmented = 2
    }
}
