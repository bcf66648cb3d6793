/*
 * Describes the JSON body that GetReportAsRawJsonAsync in CheckOneClient posts to its report
 * endpoint. It has fifty-four settable properties, and each shares its name with its own type.
 * That method creates an instance and serializes it without setting any property. Under
 * Newtonsoft's default settings the body is therefore an object whose keys are the property names,
 * each with a null value, while the request's real parameters travel in headers.
 */
namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// Has no attributes and no logic, so Newtonsoft's default contract takes each property name as
    /// its JSON key. Renaming a property changes the key the server receives.
    /// </summary>
    internal class APIBlock
    {
        /// <summary>
        /// No shown code assigns any of these properties, so a new instance has all fifty-four at
        /// null. Adding or removing a property adds or removes one null key in the serialized body.
        /// </summary>
        public LDISASPEP_MNT LDISASPEP_MNT { get; set; }
        public LDISASTER_MNT LDISASTER_MNT { get; set; }
        public LDISASSOB_MNT LDISASSOB_MNT { get; set; }
        public LDISASSAN_MNT LDISASSAN_MNT { get; set; }
        public LDISASCHR_MNT LDISASCHR_MNT { get; set; }
        public LDISASFAP_MNT LDISASFAP_MNT { get; set; }
        public LDISASNDV_MNT LDISASNDV_MNT { get; set; }
        public LDISASLIC_MNT LDISASLIC_MNT { get; set; }
        public LDISASCOM_MNT LDISASCOM_MNT { get; set; }
        public LDISASCEN_MNT LDISASCEN_MNT { get; set; }
        public LDISASCRP_MNT LDISASCRP_MNT { get; set; }
        public LDISASEFI_MNT LDISASEFI_MNT { get; set; }
        public LDISASACT_MNT LDISASACT_MNT { get; set; }
        public LDISASIMP_MNT LDISASIMP_MNT { get; set; }
        public LDISASMAR_MNT LDISASMAR_MNT { get; set; }
        public LDISASFNA_MNT LDISASFNA_MNT { get; set; }
        public LDISASEDA_MNT LDISASEDA_MNT { get; set; }
        public LDISASTIP_MNT LDISASTIP_MNT { get; set; }
        public LDISASGEN_MNT LDISASGEN_MNT { get; set; }
        public LDISASIMC_MNT LDISASIMC_MNT { get; set; }
        public LDISASEXP_MNT LDISASEXP_MNT { get; set; }
        public LDISASSEG_MNT LDISASSEG_MNT { get; set; }
        public LDISASLEG_MNT LDISASLEG_MNT { get; set; }
        public LDISASDEF_MNT LDISASDEF_MNT { get; set; }
        public LDISASTEL_MNT LDISASTEL_MNT { get; set; }
        public LDISASPRO_MNT LDISASPRO_MNT { get; set; }
        public LDISASCIV_MNT LDISASCIV_MNT { get; set; }
        public LDISASDOM_MNT LDISASDOM_MNT { get; set; }
        public LDISASLNA_MNT LDISASLNA_MNT { get; set; }
        public LDISASNAC_MNT LDISASNAC_MNT { get; set; }
        public LDISASCLA_MNT LDISASCLA_MNT { get; set; }
        public LDISASBOL_MNT LDISASBOL_MNT { get; set; }
        public LDISASRSC_MNT LDISASRSC_MNT { get; set; }
        public LDISASRFA_MNT LDISASRFA_MNT { get; set; }
        public LDISASRCO_MNT LDISASRCO_MNT { get; set; }
        public LDISASQUI_MNT LDISASQUI_MNT { get; set; }
        public LDISASNSE_MNT LDISASNSE_MNT { get; set; }
        public LDISASPDF_MNT LDISASPDF_MNT { get; set; }
        public LDISASCMI_MNT LDISASCMI_MNT { get; set; }
        public LDISASCCQ_MNT LDISASCCQ_MNT { get; set; }
        public LDISASCCR_MNT LDISASCCR_MNT { get; set; }
        public LDISASCJE_MNT LDISASCJE_MNT { get; set; }
        public LDISASCOT_MNT LDISASCOT_MNT { get; set; }
        public LDISASDOF_MNT LDISASDOF_MNT { get; set; }
        public LDISASFIA_MNT LDISASFIA_MNT { get; set; }
        public LDISASPOB_MNT LDISASPOB_MNT { get; set; }
        public LDISASPRI_MNT LDISASPRI_MNT { get; set; }
        public LDISASPSB_MNT LDISASPSB_MNT { get; set; }
        public LDISASRPC_MNT LDISASRPC_MNT { get; set; }
        public LDISASSCV_MNT LDISASSCV_MNT { get; set; }
        public LDISASSIB_MNT LDISASSIB_MNT { get; set; }
        public LDISASSMB_MNT LDISASSMB_MNT { get; set; }
        public LDISASTIN_MNT LDISASTIN_MNT { get; set; }
        public LDISASTSC_MNT LDISASTSC_MNT { get; set; }
    }
}
