/*
 * Carries each section of a check's report as its own DTO, one type per CheckOne entity. Each DTO
 * is keyed by a long Id and tied to its check through checkOne_Id. Every DTO has an explicit
 * conversion operator that builds a new DTO from its entity by assigning Id, checkOne_Id and each
 * other property by name, so a caller converts with a cast such as (CheckOnePEPDto)entity. The
 * operators read the entity's members directly, so a null entity throws NullReferenceException
 * instead of giving null.
 */
using Abp.Application.Services.Dto;
using Peltafen.Compliance.BribelixModule.Entities;

namespace Peltafen.Compliance.BribelixModule.Dto
{
    /// <summary>
    /// Six sections, PEP, Terrorismo, SujetoObligado, Sancionado, NoticiasAdversas and
    /// Licitaciones, share this set of text fields: fuente, url, fNoved, precision, descrip and
    /// cargo. Each stays a separate type, so a cast only accepts its own entity.
    /// </summary>
    public class CheckOnePEPDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }

        /// <summary>
        /// Assigns the eight properties one to one; an entity with Id 7 and checkOne_Id 42 gives a
        /// DTO with Id 7 and checkOne_Id 42, with the six text fields unchanged, nulls included.
        /// </summary>
        public static explicit operator CheckOnePEPDto(CheckOnePEP e) => new CheckOnePEPDto { Id = e.Id, checkOne_Id = e.checkOne_Id, fuente = e.fuente, url = e.url, fNoved = e.fNoved, precision = e.precision, descrip = e.descrip, cargo = e.cargo };
    }

    /// <summary>
    /// Has the same six text fields as CheckOnePEPDto, but converts only from CheckOneTerrorismo.
    /// </summary>
    public class CheckOneTerrorismoDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }

        /// <summary>
        /// A property added to CheckOneTerrorismo reaches this DTO only when it is also declared
        /// here and assigned in this initializer.
        /// </summary>
        public static explicit operator CheckOneTerrorismoDto(CheckOneTerrorismo e) => new CheckOneTerrorismoDto { Id = e.Id, checkOne_Id = e.checkOne_Id, fuente = e.fuente, url = e.url, fNoved = e.fNoved, precision = e.precision, descrip = e.descrip, cargo = e.cargo };
    }

    /// <summary>
    /// Has the same shape as the PEP section; its cast accepts only CheckOneSujetoObligado.
    /// </summary>
    public class CheckOneSujetoObligadoDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }

        /// <summary>
        /// Copies Id, checkOne_Id and the six text fields with no conversion, so empty strings stay
        /// empty and nulls stay null.
        /// </summary>
        public static explicit operator CheckOneSujetoObligadoDto(CheckOneSujetoObligado e) => new CheckOneSujetoObligadoDto { Id = e.Id, checkOne_Id = e.checkOne_Id, fuente = e.fuente, url = e.url, fNoved = e.fNoved, precision = e.precision, descrip = e.descrip, cargo = e.cargo };
    }

    /// <summary>
    /// Has the same six text fields as the PEP section, mapped from CheckOneSancionado.
    /// </summary>
    public class CheckOneSancionadoDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }

        /// <summary>
        /// Like the other shared-shape operators, it reads the entity's Id first, so a null entity
        /// throws before any field is set.
        /// </summary>
        public static explicit operator CheckOneSancionadoDto(CheckOneSancionado e) => new CheckOneSancionadoDto { Id = e.Id, checkOne_Id = e.checkOne_Id, fuente = e.fuente, url = e.url, fNoved = e.fNoved, precision = e.precision, descrip = e.descrip, cargo = e.cargo };
    }

    /// <summary>
    /// This is the only section whose precision is numeric, a decimal? where the other sections use
    /// text, and its monto is a nullable decimal as well.
    /// </summary>
    public class CheckOneChqRechazadosDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string causal { get; set; }
        public string pagoMulta { get; set; }
        public decimal? monto { get; set; }
        public string fRech { get; set; }
        public string nroCheque { get; set; }
        public string perAct { get; set; }
        /// <summary>
        /// Because it is nullable, an entity with no precision gives null here rather than 0.
        /// </summary>
        public decimal? precision { get; set; }
        public string ley25326Art16Inc6 { get; set; }
        public string ley25326Art38Inc3 { get; set; }

        /// <summary>
        /// Copies all nine section fields, the two ley25326 ones included, and passes monto and
        /// precision through as decimal? with no rounding.
        /// </summary>
        public static explicit operator CheckOneChqRechazadosDto(CheckOneChqRechazados e) => new CheckOneChqRechazadosDto { Id = e.Id, checkOne_Id = e.checkOne_Id, causal = e.causal, pagoMulta = e.pagoMulta, monto = e.monto, fRech = e.fRech, nroCheque = e.nroCheque, perAct = e.perAct, precision = e.precision, ley25326Art16Inc6 = e.ley25326Art16Inc6, ley25326Art38Inc3 = e.ley25326Art38Inc3 };
    }

    /// <summary>
    /// Has the same six text fields as the PEP section, mapped from CheckOneNoticiasAdversas.
    /// </summary>
    public class CheckOneNoticiasAdversasDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }

        /// <summary>
        /// Assigns every property of the shared set by name, so the DTO's fields keep the entity's
        /// values field for field.
        /// </summary>
        public static explicit operator CheckOneNoticiasAdversasDto(CheckOneNoticiasAdversas e) => new CheckOneNoticiasAdversasDto { Id = e.Id, checkOne_Id = e.checkOne_Id, fuente = e.fuente, url = e.url, fNoved = e.fNoved, precision = e.precision, descrip = e.descrip, cargo = e.cargo };
    }

    /// <summary>
    /// Has the same six text fields as the PEP section, mapped from CheckOneLicitaciones.
    /// </summary>
    public class CheckOneLicitacionesDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string fuente { get; set; }
        public string url { get; set; }
        public string fNoved { get; set; }
        public string precision { get; set; }
        public string descrip { get; set; }
        public string cargo { get; set; }

        /// <summary>
        /// Like the other operators, it creates a new DTO on each cast, so casting the same entity
        /// twice gives two separate objects.
        /// </summary>
        public static explicit operator CheckOneLicitacionesDto(CheckOneLicitaciones e) => new CheckOneLicitacionesDto { Id = e.Id, checkOne_Id = e.checkOne_Id, fuente = e.fuente, url = e.url, fNoved = e.fNoved, precision = e.precision, descrip = e.descrip, cargo = e.cargo };
    }

    /// <summary>
    /// Here monto is a non-nullable decimal, so a new DTO starts at 0; the other fields, diasAtraso
    /// included, are text.
    /// </summary>
    public class CheckOneBancosDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string codEnt { get; set; }
        public string nomEnt { get; set; }
        public string periodo { get; set; }
        public string sit { get; set; }
        public decimal monto { get; set; }
        public string diasAtraso { get; set; }

        /// <summary>
        /// For an entity with monto 1500.50 and sit "1", the DTO gets monto 1500.50 and sit "1"
        /// unchanged, next to the entity's Id and checkOne_Id.
        /// </summary>
        public static explicit operator CheckOneBancosDto(CheckOneBancos e) => new CheckOneBancosDto { Id = e.Id, checkOne_Id = e.checkOne_Id, codEnt = e.codEnt, nomEnt = e.nomEnt, periodo = e.periodo, sit = e.sit, monto = e.monto, diasAtraso = e.diasAtraso };
    }

    /// <summary>
    /// Its four section fields, codClae, desc, fInicioAct and principal, are all text, dates and
    /// flags included.
    /// </summary>
    public class CheckOneActividadesDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string codClae { get; set; }
        public string desc { get; set; }
        public string fInicioAct { get; set; }
        public string principal { get; set; }

        /// <summary>
        /// Assigns the four section fields after Id and checkOne_Id, with no parsing of fInicioAct.
        /// </summary>
        public static explicit operator CheckOneActividadesDto(CheckOneActividades e) => new CheckOneActividadesDto { Id = e.Id, checkOne_Id = e.checkOne_Id, codClae = e.codClae, desc = e.desc, fInicioAct = e.fInicioAct, principal = e.principal };
    }

    /// <summary>
    /// Has four text fields for one tax row: codImp, nombImp, perInscrip and estado.
    /// </summary>
    public class CheckOneImpuestosDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string codImp { get; set; }
        public string nombImp { get; set; }
        public string perInscrip { get; set; }
        public string estado { get; set; }

        /// <summary>
        /// Copies the four fields and the two keys unchanged.
        /// </summary>
        public static explicit operator CheckOneImpuestosDto(CheckOneImpuestos e) => new CheckOneImpuestosDto { Id = e.Id, checkOne_Id = e.checkOne_Id, codImp = e.codImp, nombImp = e.nombImp, perInscrip = e.perInscrip, estado = e.estado };
    }

    /// <summary>
    /// Has four text fields, numActa, tipo, marca and clase, mapped from CheckOneMarcas.
    /// </summary>
    public class CheckOneMarcasDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string numActa { get; set; }
        public string tipo { get; set; }
        public string marca { get; set; }
        public string clase { get; set; }

        public static explicit operator CheckOneMarcasDto(CheckOneMarcas e) => new CheckOneMarcasDto { Id = e.Id, checkOne_Id = e.checkOne_Id, numActa = e.numActa, tipo = e.tipo, marca = e.marca, clase = e.clase };
    }

    /// <summary>
    /// The smallest section, with two text fields besides the keys.
    /// </summary>
    public class CheckOneSegurosDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string nombSeg { get; set; }
        public string nombRie { get; set; }

        public static explicit operator CheckOneSegurosDto(CheckOneSeguros e) => new CheckOneSegurosDto { Id = e.Id, checkOne_Id = e.checkOne_Id, nombSeg = e.nombSeg, nombRie = e.nombRie };
    }

    /// <summary>
    /// Has seven text fields, fCausa included, so dates arrive as the entity holds them, with no
    /// parsing.
    /// </summary>
    public class CheckOneLegalesDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string fCausa { get; set; }
        public string nombCausa { get; set; }
        public string cuit { get; set; }
        public string nombre { get; set; }
        public string exped { get; set; }
        public string juzgado { get; set; }
        public string secret { get; set; }

        /// <summary>
        /// Assigns all seven fields by name, cuit and nombre included.
        /// </summary>
        public static explicit operator CheckOneLegalesDto(CheckOneLegales e) => new CheckOneLegalesDto { Id = e.Id, checkOne_Id = e.checkOne_Id, fCausa = e.fCausa, nombCausa = e.nombCausa, cuit = e.cuit, nombre = e.nombre, exped = e.exped, juzgado = e.juzgado, secret = e.secret };
    }

    /// <summary>
    /// Holds two text fields, telefono and tipo.
    /// </summary>
    public class CheckOneTelefonosDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string telefono { get; set; }
        public string tipo { get; set; }

        public static explicit operator CheckOneTelefonosDto(CheckOneTelefonos e) => new CheckOneTelefonosDto { Id = e.Id, checkOne_Id = e.checkOne_Id, telefono = e.telefono, tipo = e.tipo };
    }

    /// <summary>
    /// CheckOneDomiciliosDto and CheckOneDomicilioFiscalDto share the same five text fields; as
    /// separate types, each converts only from its own entity.
    /// </summary>
    public class CheckOneDomiciliosDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string domic { get; set; }
        public string prov { get; set; }
        public string local { get; set; }
        public string pais { get; set; }
        public string cp { get; set; }

        public static explicit operator CheckOneDomiciliosDto(CheckOneDomicilios e) => new CheckOneDomiciliosDto { Id = e.Id, checkOne_Id = e.checkOne_Id, domic = e.domic, prov = e.prov, local = e.local, pais = e.pais, cp = e.cp };
    }

    public class CheckOneDomicilioFiscalDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string domic { get; set; }
        public string prov { get; set; }
        public string local { get; set; }
        public string pais { get; set; }
        public string cp { get; set; }

        /// <summary>
        /// Same mapping as CheckOneDomiciliosDto, read from CheckOneDomicilioFiscal.
        /// </summary>
        public static explicit operator CheckOneDomicilioFiscalDto(CheckOneDomicilioFiscal e) => new CheckOneDomicilioFiscalDto { Id = e.Id, checkOne_Id = e.checkOne_Id, domic = e.domic, prov = e.prov, local = e.local, pais = e.pais, cp = e.cp };
    }

    /// <summary>
    /// Has five text fields; anio is text, not a number, so no year range is checked here.
    /// </summary>
    public class CheckOneBoletinesDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string anio { get; set; }
        public string pais { get; set; }
        public string prov { get; set; }
        public string link { get; set; }
        public string extracto { get; set; }

        public static explicit operator CheckOneBoletinesDto(CheckOneBoletines e) => new CheckOneBoletinesDto { Id = e.Id, checkOne_Id = e.checkOne_Id, anio = e.anio, pais = e.pais, prov = e.prov, link = e.link, extracto = e.extracto };
    }

    /// <summary>
    /// CheckOneRelSociedadesDto, CheckOneRelFamiliaresDto and CheckOneRelConocidosDto share ident,
    /// nombre and rel; CheckOneRelacionesDto adds fecha to the same three.
    /// </summary>
    public class CheckOneRelSociedadesDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }

        public static explicit operator CheckOneRelSociedadesDto(CheckOneRelSociedades e) => new CheckOneRelSociedadesDto { Id = e.Id, checkOne_Id = e.checkOne_Id, ident = e.ident, nombre = e.nombre, rel = e.rel };
    }

    public class CheckOneRelFamiliaresDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }

        /// <summary>
        /// Copies ident, nombre and rel unchanged after the two keys.
        /// </summary>
        public static explicit operator CheckOneRelFamiliaresDto(CheckOneRelFamiliares e) => new CheckOneRelFamiliaresDto { Id = e.Id, checkOne_Id = e.checkOne_Id, ident = e.ident, nombre = e.nombre, rel = e.rel };
    }

    public class CheckOneRelConocidosDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }

        public static explicit operator CheckOneRelConocidosDto(CheckOneRelConocidos e) => new CheckOneRelConocidosDto { Id = e.Id, checkOne_Id = e.checkOne_Id, ident = e.ident, nombre = e.nombre, rel = e.rel };
    }

    /// <summary>
    /// Has four text fields, fecha, prov, rol and texto, with fecha kept as text.
    /// </summary>
    public class CheckOneQuiebrasDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string fecha { get; set; }
        public string prov { get; set; }
        public string rol { get; set; }
        public string texto { get; set; }

        public static explicit operator CheckOneQuiebrasDto(CheckOneQuiebras e) => new CheckOneQuiebrasDto { Id = e.Id, checkOne_Id = e.checkOne_Id, fecha = e.fecha, prov = e.prov, rol = e.rol, texto = e.texto };
    }

    /// <summary>
    /// Has the three relation fields of the other relation sections plus fecha, which is also text.
    /// </summary>
    public class CheckOneRelacionesDto : EntityDto<long>
    {
        public long checkOne_Id { get; set; }
        public string ident { get; set; }
        public string nombre { get; set; }
        public string rel { get; set; }
        public string fecha { get; set; }

        /// <summary>
        /// Assigns all four fields, so a relation's date arrives exactly as the entity holds it.
        /// </summary>
        public static explicit operator CheckOneRelacionesDto(CheckOneRelaciones e) => new CheckOneRelacionesDto { Id = e.Id, checkOne_Id = e.checkOne_Id, ident = e.ident, nombre = e.nombre, rel = e.rel, fecha = e.fecha };
    }
}
