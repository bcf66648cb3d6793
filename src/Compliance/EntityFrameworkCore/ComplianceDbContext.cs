/*
 * The EF Core context for the compliance data. It registers users, suppliers, customers, drive
 * files, segments, endpoints, the checks with their batch configuration and subscription plans,
 * and one set per report list type. ComplianceDbSetup creates the tables for these sets on a clean
 * database. CheckOneManager reaches the list sets generically through Set of the record type, so a
 * list type is usable only once its set is registered here.
 */
using Abp.Zero;
using Microsoft.EntityFrameworkCore;
using Peltafen.Compliance.Authorization.Users;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.Data.Segments;
using Peltafen.Compliance.People.Customers;
using Peltafen.Compliance.People.JsonCustomerFiles;
using Peltafen.Compliance.People.Suppliers;
using Peltafen.Compliance.SettingsModels;

namespace Peltafen.Compliance.EntityFrameworkCore
{
    /// <summary>
    /// Derives from AbpZeroDbContext, so ABP's own tables live in the same context as these sets.
    /// </summary>
    public class ComplianceDbContext : AbpZeroDbContext
    {
        public ComplianceDbContext(DbContextOptions<ComplianceDbContext> options) : base(options) { }

        public DbSet<User> Users { get; set; }
        public DbSet<Supplier> Suppliers { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<JsonCustomerFile> JsonCustomerFiles { get; set; }
        public DbSet<Segment> Segments { get; set; }
        public DbSet<ExternalServiceEndpoint> ExternalServiceEndpoints { get; set; }

        /// <summary>
        /// The parent row of a person's check; each list row refers to its Id through checkOne_Id.
        /// </summary>
        public DbSet<CheckOne> CheckOnes { get; set; }
        public DbSet<CheckOneBatchControlConfig> CheckOneBatchControlConfigs { get; set; }
        public DbSet<CheckOneBatchControlRecord> CheckOneBatchControlRecords { get; set; }
        public DbSet<CheckOnePersonBatchControlRecord> CheckOnePersonBatchControlRecords { get; set; }
        public DbSet<CheckOneBatchControlConfigGrid> CheckOneBatchControlConfigGrids { get; set; }
        public DbSet<Peltafen.Compliance.Suscriptions.SuscriptionPlan> SuscriptionPlans { get; set; }

        /// <summary>
        /// There are 22 list sets, one for each ReplaceRecords call in CreateOrUpdateCheckOne. A
        /// new report block needs both a set here and a call there.
        /// </summary>
        public DbSet<CheckOnePEP> CheckOnePEPs { get; set; }
        public DbSet<CheckOneTerrorismo> CheckOneTerrorismos { get; set; }
        public DbSet<CheckOneSujetoObligado> CheckOneSujetoObligados { get; set; }
        public DbSet<CheckOneSancionado> CheckOneSancionados { get; set; }
        public DbSet<CheckOneChqRechazados> CheckOneChqRechazados { get; set; }
        public DbSet<CheckOneNoticiasAdversas> CheckOneNoticiasAdversas { get; set; }
        public DbSet<CheckOneLicitaciones> CheckOneLicitaciones { get; set; }
        public DbSet<CheckOneBancos> CheckOneBancos { get; set; }
        public DbSet<CheckOneActividades> CheckOneActividades { get; set; }
        public DbSet<CheckOneImpuestos> CheckOneImpuestos { get; set; }
        public DbSet<CheckOneMarcas> CheckOneMarcas { get; set; }
        public DbSet<CheckOneSeguros> CheckOneSeguros { get; set; }
        public DbSet<CheckOneLegales> CheckOneLegales { get; set; }
        public DbSet<CheckOneTelefonos> CheckOneTelefonos { get; set; }
        public DbSet<CheckOneDomicilios> CheckOneDomicilios { get; set; }
        public DbSet<CheckOneDomicilioFiscal> CheckOneDomicilioFiscal { get; set; }
        public DbSet<CheckOneBoletines> CheckOneBoletines { get; set; }
        public DbSet<CheckOneRelSociedades> CheckOneRelSociedades { get; set; }
        public DbSet<CheckOneRelFamiliares> CheckOneRelFamiliares { get; set; }
        public DbSet<CheckOneRelConocidos> CheckOneRelConocidos { get; set; }
        public DbSet<CheckOneQuiebras> CheckOneQuiebras { get; set; }
        public DbSet<CheckOneRelaciones> CheckOneRelaciones { get; set; }
    }
}
