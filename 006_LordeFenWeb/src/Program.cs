/*
 * Boots the web application. It builds the host, makes Serilog the only logging provider, and
 * registers controllers, Razor Pages and the rule validation services. It then adds configuration
 * from Azure Key Vault or an environment-specific JSON file and hands service registration and the
 * request pipeline to a Startup instance, along with a Quartz scheduler. Startup.ConfigureServices
 * must run before Build and Startup.Configure after it. Any exception during startup or while
 * running is logged before the log is flushed.
 */
using Autofac;  
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Infrastructure.Business.RuleValidation;
using Quartz;
using Quartz.Impl;
using Serilog;
using Autofac.Extensions.DependencyInjection;

namespace LordeFen.Web
{
    public static class Program
    {
        /// <summary>
        /// A separate static configuration, read once from appsettings.json in the current
        /// directory; it is not the builder's configuration and gains none of the sources added in
        /// Main.
        /// </summary>
        public static IConfiguration Configuration { get; set; } = new ConfigurationBuilder()
   .SetBasePath(Directory.GetCurrentDirectory())
   .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
   .Build();


        public static async Task Main(string[] args)
        {
            try
            {
                var builder = WebApplication.CreateBuilder(args);
                // The logger is built from the configuration as it stands here, so settings that
                // arrive later from Key Vault or the environment JSON file do not affect it.
                Log.Logger = new LoggerConfiguration()
               .ReadFrom.Configuration(builder.Configuration)
               .Enrich.FromLogContext().CreateLogger();
                // The Excel imports read workbooks with ExcelDataReader, whose code page 1252 .NET has only through this provider.
                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // Register controllers and rule validation services
                builder.Services.AddControllers();
                builder.Services.AddSingleton<IRuleEngineProvider, RuleEngineProvider>();
                builder.Services.AddScoped<MedicalValidationService>();

                // ToUpper makes the comparison case-insensitive; a missing key yields null and
                // takes the plain AddRazorPages branch.
                if ((builder.Configuration["AppSettings:EnableRateLimitForOTP"])?.ToUpper() == "TRUE")
                {
                    builder.Services.AddRazorPages().AddRazorPagesOptions(options =>
                    {
                        options.Conventions.AddPageApplicationModelConvention("/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize",
                             model => { model.EndpointMetadata.Add(new Microsoft.AspNetCore.RateLimiting.EnableRateLimitingAttribute("OtpPolicy")); });
                    });
                }
                else
                {
                    builder.Services.AddRazorPages();
                }

                builder.Services.AddEndpointsApiExplorer();
                if (builder.Environment.IsDevelopment())
                    builder.Services.AddSwaggerGen();

                // Convert.ToBoolean treats a missing key as false, which selects the environment
                // JSON file; a value other than true or false throws and ends startup through the
                // catch below.
                var readFromAzureKeyVault = Convert.ToBoolean(builder.Configuration["IsReadFromAzureKeyVault"]);
                if (readFromAzureKeyVault)
                {
                    builder.Configuration.AddAzureKeyVault($"https://{builder.Configuration["KeyVault:Vault"]}.vault.azure.net/",
                            builder.Configuration["KeyVault:ClientId"], builder.Configuration["KeyVault:ClientSecret"]);
                }
                else
                {
                    // The file name follows ASPNETCORE_ENVIRONMENT, falling back to Production,
                    // and a missing file is tolerated.
                    builder.Configuration.AddJsonFile(
                    $"appsettings.{Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production"}.json",
                    optional: true);
                }

                // Constructed after the extra sources are added, so Startup receives the
                // configuration that includes them.
                var startup = new Startup(builder.Environment,builder.Configuration);

                ISchedulerFactory scheduleFactory = new StdSchedulerFactory();
                IScheduler scheduler = await scheduleFactory.GetScheduler();

                //Call ConfigureServices
                startup.ConfigureServices(builder.Services);
                // Autofac replaces the default container factory, which has to happen before
                // Build.
                builder.Host.UseServiceProviderFactory(new AutofacServiceProviderFactory());

                // Clearing first leaves Serilog as the only logging provider.
                builder.Logging.ClearProviders();
                builder.Logging.AddSerilog();

                var app = builder.Build();

                Log.Information("Starting MyWebApp");

                //Call Configure
                startup.Configure(app, app.Environment, scheduler);
                
                // Blocks until the host shuts down.
                app.Run();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Host terminated unexpectedly");
            }
            finally
            {
                Log.CloseAndFlush();
            }
        }
    }
}
