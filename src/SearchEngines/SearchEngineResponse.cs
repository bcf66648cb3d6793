/*
 * Data-only types for search engine results: each class has only settable properties and no logic.
 * Most numeric fields are nullable, so an absent value stays null rather than becoming zero. The
 * tax-status blocks share ResponseApiField, which pairs a result code and two optional counts with
 * a value in decimal or string form. Most detail lists reuse ResponseSourceAPIBase, while the
 * rejected-cheque block defines its own detail fields.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    #region PREDICTOR
    /// <summary>
    /// A predictor with an optional range and selected value. A missing bound stays null, not 0.
    /// </summary>
    internal class PredictorResponse
    {
        public string predictor { get; set; }
        public int? minimo { get; set; }
        public int? maximo { get; set; }
        public int? seleccionado { get; set; }
    }
    #endregion

    #region CMI
    /// <summary>
    /// Same range shape as PredictorResponse, plus a categoria string.
    /// </summary>
    internal class CMIResponse
    {
        public string cmi { get; set; }
        public string categoria { get; set; }
        public int? minimo { get; set; }
        public int? maximo { get; set; }
        public int? seleccionado { get; set; }
    }
    #endregion

    #region SITUACION BCRA
    /// <summary>
    /// A situation code and its description. There is no range, only an optional selected value.
    /// </summary>
    internal class SituacionBCRAResponse
    {
        public string situacion { get; set; }
        public string descripcion { get; set; }
        public int? seleccionado { get; set; }
    }
    #endregion

    #region APIS DE SITUACION TRIBUTARIA
    #region BASIC
    /// <summary>
    /// Top level of a tax-status result for one person, with identity fields, a plan and the
    /// grouped blocks in bloques.
    /// </summary>
    internal class APIResponse
    {
        public string idtributaria { get; set; }
        public string documento { get; set; }
        public string nombre { get; set; }
        public string plan { get; set; }
        public APIBlock bloques { get; set; }
    }

    /// <summary>
    /// Envelope whose res property holds the APIResponse.
    /// </summary>
    internal class APIMainResponse
    {
        public APIResponse res { get; set; }
    }

    /// <summary>
    /// res is a non-nullable int, so it reads 0 when not set, while cantRes and cantMos stay null.
    /// </summary>
    internal class ResponseApiFieldBase
    {
        public int res { get; set; }
        public int? cantRes { get; set; }
        public int? cantMos { get; set; }
    }

    /// <summary>
    /// Adds the block's value in two forms, decimal valorD and string valorS, and either may be
    /// null.
    /// </summary>
    internal class ResponseApiField : ResponseApiFieldBase
    {
        public decimal? valorD { get; set; }
        public string valorS { get; set; }
    }

    /// <summary>
    /// Detail entry shared by most blocks: the result fields plus source, url, date, precision,
    /// description and position strings. precision is a string here but a decimal in
    /// LDISASCHR_MNT_Det.
    /// </summary>
    internal class ResponseSourceAPIBase : ResponseApiFieldBase
    {
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }
    }
    #endregion
    #region LDISASPEP_MNT
    /// <summary>
    /// Each block below has the same shape: an empty subclass of ResponseSourceAPIBase for its
    /// details, and a ResponseApiField subclass whose info list holds them.
    /// </summary>
    internal class LDISASPEP_MNT_Det : ResponseSourceAPIBase { }

    internal class LDISASPEP_MNT : ResponseApiField
    {
        public List<LDISASPEP_MNT_Det> info { get; set; }
    }
    #endregion

    #region LDISASTER_MNT
    internal class LDISASTER_MNT_Det : ResponseSourceAPIBase { }

    internal class LDISASTER_MNT : ResponseApiField
    {
        public List<LDISASTER_MNT_Det> info { get; set; }
    }
    #endregion

    #region LDISASSOB_MNT
    internal class LDISASSOB_MNT_Det : ResponseSourceAPIBase { }

    internal class LDISASSOB_MNT : ResponseApiField
    {
        public List<LDISASSOB_MNT_Det> info { get; set; }
    }
    #endregion

    #region LDISASSAN_MNT_Det
    internal class LDISASSAN_MNT_Det : ResponseSourceAPIBase { }

    internal class LDISASSAN_MNT : ResponseApiField
    {
        public List<LDISASSAN_MNT_Det> info { get; set; }
    }
    #endregion

    #region LDISASCHR_MNT
    /// <summary>
    /// The only detail type not derived from ResponseSourceAPIBase, so it has no res or counts. It
    /// carries cheque fields such as causal, monto, rejection date and cheque number.
    /// </summary>
    internal class LDISASCHR_MNT_Det
    {
        public string causal { get; set; }
        public string pagoMulta { get; set; }
        public decimal? monto { get; set; }
        public string fRech { get; set; }
        public string nroCheque { get; set; }
        public string perAct { get; set; }
        public decimal? precision { get; set; }
        public string ley25326Art16Inc6 { get; set; }
        public string ley25326Art38Inc3 { get; set; }
    }

    internal class LDISASCHR_MNT : ResponseApiField
    {
        public List<LDISASCHR_MNT_Det> info { get; set; }
    }
    #endregion

    #region LDISASFAP_MNT
    internal class LDISASFAP_MNT_Det : ResponseSourceAPIBase { }

    internal class LDISASFAP_MNT : ResponseApiField
    {
        public List<LDISASFAP_MNT_Det> info { get; set; }
    }
    #endregion

    #region LDISASNDV_MNT
    internal class LDISASNDV_MNT_Det : ResponseSourceAPIBase { }

    internal class LDISASNDV_MNT : ResponseApiField
    {
        public List<LDISASNDV_MNT_Det> info { get; set; }
    }
    #endregion

    #region LDISASLIC_MNT
    internal class LDISASLIC_MNT_Det : ResponseSourceAPIBase { }

    internal class LDISASLIC_MNT : ResponseApiField
    {
        public List<LDISASLIC_MNT_Det> info { get; set; }
    }
    #endregion

    #region LDISASCOM_MNT
    internal class LDISASCOM_MNT_Det : ResponseSourceAPIBase { }

    internal class LDISASCOM_MNT : ResponseApiField
    {
        public List<LDISASCOM_MNT_Det> info { get; set; }
    }
    #endregion
    #endregion
}
