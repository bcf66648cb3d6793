/*
 * Declares 22 entity classes, each holding one row of a provider report block, with a long
 * checkOne_Id tying it to a CheckOne. None has a navigation property or a shared base type, so the
 * rows of a check are loaded by querying checkOne_Id, and a change to a repeated shape has to be
 * made in every class that has it. Nearly every field is a string, so dates, amounts and flags
 * keep the provider's text as received. The exceptions are the decimal fields monto and precision
 * in CheckOneChqRechazados and monto in CheckOneBancos.
 */
using Abp.Domain.Entities;

namespace Peltafen.Compliance.BribelixModule.Entities
{
    // Cada entidad guarda una fila del bloque del informe que indica su comentario, con los campos
    // de la clase _Det de ese bloque, y checkOne_Id apunta al CheckOne del que sale.

    /// <summary>LDISASPEP_MNT</summary>
    public class CheckOnePEP : Entity<long>
    {
        /// <summary>
        /// Holds the Id of the owning CheckOne. The field is not nullable, so a row saved without
        /// it gets 0 and matches no check.
        /// </summary>
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        /// <summary>
        /// precision is text in this class and in the other five classes with the same fields, but
        /// decimal? in CheckOneChqRechazados, so values cannot be copied between them without
        /// conversion.
        /// </summary>
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }
    }

    /// <summary>LDISASTER_MNT</summary>
    public class CheckOneTerrorismo : Entity<long>
    {
        public long checkOne_Id { get; set; }
        /// <summary>
        /// The same six fields, with the same names and types, appear in CheckOnePEP,
        /// CheckOneSujetoObligado, CheckOneSancionado, CheckOneNoticiasAdversas and
        /// CheckOneLicitaciones.
        /// </summary>
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }
    }

    /// <summary>LDISASSOB_MNT</summary>
    public class CheckOneSujetoObligado : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }
    }

    /// <summary>LDISASSAN_MNT</summary>
    public class CheckOneSancionado : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }
    }

    /// <summary>LDISASCHR_MNT</summary>
    public class CheckOneChqRechazados : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string causal { get; set; }
        public string pagoMulta { get; set; }
        /// <summary>
        /// null here means the amount is absent, which is kept apart from a real 0.
        /// </summary>
        public decimal? monto { get; set; }
        public string fRech { get; set; }
        public string nroCheque { get; set; }
        public string perAct { get; set; }
        /// <summary>
        /// Nullable decimal, unlike the string precision of the six source-list classes.
        /// </summary>
        public decimal? precision { get; set; }
        /// <summary>
        /// Both ley fields keep the provider's text unparsed.
        /// </summary>
        public string ley25326Art16Inc6 { get; set; }
        public string ley25326Art38Inc3 { get; set; }
    }

    /// <summary>LDISASNDV_MNT</summary>
    public class CheckOneNoticiasAdversas : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }
    }

    /// <summary>LDISASLIC_MNT</summary>
    public class CheckOneLicitaciones : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }
    }

    /// <summary>LDISASCEN_MNT</summary>
    public class CheckOneBancos : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string codEnt { get; set; }
        public string nomEnt { get; set; }
        public string periodo { get; set; }
        public string sit { get; set; }
        /// <summary>
        /// Not nullable, unlike monto in CheckOneChqRechazados, so a missing amount is stored as 0
        /// and cannot be told apart from a true zero.
        /// </summary>
        public decimal monto { get; set; }
        /// <summary>
        /// Kept as text, so sorting compares characters, not numbers: "10" sorts before "9".
        /// </summary>
        public string diasAtraso { get; set; }
    }

    /// <summary>LDISASACT_MNT</summary>
    public class CheckOneActividades : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string codClae { get; set; }
        public string desc { get; set; }
        public string fInicioAct { get; set; }
        /// <summary>
        /// A string rather than a bool, so every check of it has to compare text.
        /// </summary>
        public string principal { get; set; }
    }

    /// <summary>LDISASIMP_MNT</summary>
    public class CheckOneImpuestos : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string codImp { get; set; }
        public string nombImp { get; set; }
        /// <summary>
        /// Kept as text, like every field of this class except checkOne_Id.
        /// </summary>
        public string perInscrip { get; set; }
        public string estado { get; set; }
    }

    /// <summary>LDISASMAR_MNT</summary>
    public class CheckOneMarcas : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string numActa { get; set; }
        public string tipo { get; set; }
        public string marca { get; set; }
        public string clase { get; set; }
    }

    /// <summary>LDISASSEG_MNT</summary>
    public class CheckOneSeguros : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string nombSeg { get; set; }
        public string nombRie { get; set; }
    }

    /// <summary>LDISASLEG_MNT</summary>
    public class CheckOneLegales : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string fCausa { get; set; }
        public string nombCausa { get; set; }
        public string cuit { get; set; }
        public string nombre { get; set; }
        public string exped { get; set; }
        public string juzgado { get; set; }
        public string secret { get; set; }
    }

    /// <summary>LDISASTEL_MNT</summary>
    public class CheckOneTelefonos : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string telefono { get; set; }
        public string tipo { get; set; }
    }

    /// <summary>LDISASDOM_MNT</summary>
    public class CheckOneDomicilios : Entity<long>
    {
        /// <summary>
        /// Same fields as CheckOneDomicilioFiscal. The two blocks are stored in separate classes
        /// and tables.
        /// </summary>
        public long checkOne_Id { get; set; }
        public string domic { get; set; }
        public string prov { get; set; }
        public string local { get; set; }
        public string pais { get; set; }
        public string cp { get; set; }
    }

    /// <summary>LDISASDOF_MNT</summary>
    public class CheckOneDomicilioFiscal : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string domic { get; set; }
        public string prov { get; set; }
        public string local { get; set; }
        public string pais { get; set; }
        public string cp { get; set; }
    }

    /// <summary>LDISASBOL_MNT</summary>
    public class CheckOneBoletines : Entity<long>
    {
        public long checkOne_Id { get; set; }
        /// <summary>
        /// A string, so a year range filter has to compare text or parse it first.
        /// </summary>
        public string anio { get; set; }
        public string pais { get; set; }
        public string prov { get; set; }
        public string link { get; set; }
        public string extracto { get; set; }
    }

    /// <summary>LDISASRSC_MNT</summary>
    public class CheckOneRelSociedades : Entity<long>
    {
        public long checkOne_Id { get; set; }
        /// <summary>
        /// Same three fields as CheckOneRelFamiliares and CheckOneRelConocidos. CheckOneRelaciones
        /// has them too, plus fecha.
        /// </summary>
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
    }

    /// <summary>LDISASRFA_MNT</summary>
    public class CheckOneRelFamiliares : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
    }

    /// <summary>LDISASRCO_MNT</summary>
    public class CheckOneRelConocidos : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
    }

    /// <summary>LDISASQUI_MNT</summary>
    public class CheckOneQuiebras : Entity<long>
    {
        public long checkOne_Id { get; set; }
        /// <summary>
        /// Stored as text, so ordering by it follows the characters. To order by date, parse it
        /// first, for example with StringExtensions.ToDateTime, which throws on any text that does
        /// not match the exact format.
        /// </summary>
        public string fecha { get; set; }
        public string prov { get; set; }
        public string rol { get; set; }
        public string texto { get; set; }
    }

    /// <summary>LDISASRPC_MNT</summary>
    public class CheckOneRelaciones : Entity<long>
    {
        public long checkOne_Id { get; set; }
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
        /// <summary>
        /// The only field that CheckOneRelaciones adds to the ident, nombre, rel shape.
        /// </summary>
        public string fecha { get; set; }
    }
}
