/*
 * Sets up the web host with one shared MessageBroadcaster and MessageBus, controllers using
 * Newtonsoft JSON, and the event-stream middleware ahead of the controllers.
 */
using App.Middleware;

using Communication;
using Communication.Zensania;

using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddSingleton<MessageBroadcaster>();
builder.Services.AddSingleton<MessageBus>();
builder.Services.AddControllers().AddNewtonsoftJson(options =>
{
    var settings = Json.GetSerializerSettings();
    // Only these two of the Json helper's settings are copied; the rest keep MVC's defaults.
    options.SerializerSettings.ContractResolver = settings.ContractResolver;
    options.SerializerSettings.DateTimeZoneHandling = settings.DateTimeZoneHandling;
});

var app = builder.Build();

app.UseMiddleware<EventStreamMiddleware>();
app.MapControllers();

app.Run();
