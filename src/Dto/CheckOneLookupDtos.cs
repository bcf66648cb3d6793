namespace Peltafen.Compliance.BribelixModule.Dto
{
    /// <summary>
    /// Answer of the income predictor lookup (PredictorResponse); Error holds the failure text when
    /// the lookup did not answer.
    /// </summary>
    public class CheckOnePredictorIngresoDTO
    {
        public string predictor { get; set; }
        public int? minimo { get; set; }
        public int? maximo { get; set; }
        public int? seleccionado { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// Answer of the CMI lookup (CMIResponse).
    /// </summary>
    public class CheckOneIngresoComprDTO
    {
        public string cmi { get; set; }
        public string categoria { get; set; }
        public int? minimo { get; set; }
        public int? maximo { get; set; }
        public int? seleccionado { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// Answer of the BCRA situation lookup (SituacionBCRAResponse).
    /// </summary>
    public class CheckOneSitBCRADTO
    {
        public string situacion { get; set; }
        public string descripcion { get; set; }
        public int? seleccionado { get; set; }
        public string Error { get; set; }
    }
}
