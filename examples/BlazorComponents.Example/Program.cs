/*
 * Builds and runs the example app with interactive server Razor components, DomHelper as the
 * scoped IDomHelper, antiforgery, static assets, two fixed JSON connection answers and the App
 * root.
 */
using BlazorComponents.Example.Components;
using com.evrivo.lib.BlazorComponents.JsInterop;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddScoped<IDomHelper, DomHelper>();

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
// Services that EnsureConnexion asks whether the user is connected.
app.MapGet("/connexion/true", () => new { isConnected = true });
app.MapGet("/connexion/false", () => new { isConnected = false });
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
