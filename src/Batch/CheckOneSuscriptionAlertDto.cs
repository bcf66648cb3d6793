namespace Peltafen.Compliance.BribelixModule.Batch
{
    /// <summary>
    /// A subscription alert: Message is set when the tenant may not run the controls asked for.
    /// </summary>
    public class CheckOneSuscriptionAlertDto
    {
        public long? ControlId { get; set; }
        public string Period { get; set; }
        public int PendingCount { get; set; }
        public string Message { get; set; }
        public string SuggestTitle { get; set; }
    }
}
