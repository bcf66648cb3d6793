/*
 * Starts the web host: it publishes the configuration for the modules, registers controllers, the
 * header-based authentication scheme and ABP on Castle Windsor, then initializes ABP, prepares the
 * database and triggers and maps the routes.
 */
using Abp;
using Abp.AspNetCore;
using Abp.AspNetCore.Dependency;
using Abp.Dependency;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Peltafen.Compliance.BribelixModule.Settings;
using Peltafen.Compliance.Configuration;
using Peltafen.Compliance.EntityFrameworkCore;
using Peltafen.Compliance.Web;

var builder = WebApplication.CreateBuilder(args);
// Must run before ABP starts, because ComplianceWebHostModule reads the connection string from it.
AppConfigurations.Configuration = builder.Configuration;

builder.Services.AddControllers();
builder.Services.AddAuthentication(StandInAuthenticationHandler.SchemeName)
    .AddScheme<AuthenticationSchemeOptions, StandInAuthenticationHandler>(StandInAuthenticationHandler.SchemeName, null);
builder.Services.AddAbpWithoutCreatingServiceProvider<ComplianceWebHostModule>();
builder.Host.UseCastleWindsor(IocManager.Instance.IocContainer);

var app = builder.Build();

// Initializes the ABP modules, which register ComplianceDbContext, so the database setup below
// must follow it.
app.UseAbp();
// Creates the tables, the procedures and the demo data on a clean database.
using (var db = IocManager.Instance.ResolveAsDisposable<ComplianceDbContext>())
    ComplianceDbSetup.EnsureCreated(db.Object);
// The providers' refresh triggers (see QuartzTriggersHelper).
await QuartzTriggersHelper.StartAsync();
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.MapDefaultControllerRoute();
app.Run();

public partial class Program { }
