/*
 * bunit tests that render components, look up their markup and raise DOM events on it. The
 * EnsureConnexion tests register the real DomHelper against a mocked JavaScript module, keep the
 * iframe ready state pending until the loading view has been checked, and then complete it. The
 * answer then comes from a local HTTP server that returns a fixed status and JSON body, and the
 * test waits for the connect or error markup. The other classes check CSS classes, click
 * callbacks, the title and IsShown, and the callback URI built into a link.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using com.evrivo.lib.BlazorComponents.Components;
using com.evrivo.lib.BlazorComponents.Components.Infos;
using com.evrivo.lib.BlazorComponents.JsInterop;
using com.evrivo.lib.BlazorComponents.Models.Enums;
using Microsoft.Extensions.DependencyInjection;

namespace com.evrivo.lib.BlazorComponents.Tests;

public class CustomIconTests : BunitContext
{
    [Theory]
    [InlineData(EIconButtonState.Enabled, "CustomIcon_enabledIcon")]
    [InlineData(EIconButtonState.Hidden, "CustomIcon_hiddenIcon")]
    [InlineData(EIconButtonState.Grayed, "CustomIcon_disabledIcon")]
    public void EachStateRendersOnlyItsOwnIcon(EIconButtonState state, string cssClass)
    {
        var cut = Render<CustomIcon>(ps => ps.Add(p => p.State, state).Add(p => p.Class, "fa fa-pen"));

        // Assert.Single fails if more than one <i> is rendered, so the icons of the other states
        // must be absent.
        var icon = Assert.Single(cut.FindAll("i"));
        // The class passed in is kept and the state's class follows after a space, e.g. "fa
        // fa-pen" with Grayed gives "fa fa-pen CustomIcon_disabledIcon".
        Assert.Equal("fa fa-pen " + cssClass, icon.ClassName);
    }

    [Fact]
    public void ClickOnTheEnabledIconRunsOnClick()
    {
        var clicks = 0;
        // No State is passed, so this checks that the state the component uses by default gives a
        // clickable icon.
        var cut = Render<CustomIcon>(ps => ps.Add(p => p.OnClick, () => clicks++));

        cut.Find("i").Click();

        Assert.Equal(1, clicks);
    }
}

public class InfoCircleTests : BunitContext
{
    [Fact]
    public void ShowsTheIconWithItsTitleOnlyWhenIsShown()
    {
        // IsShown is not set here, so the icon is shown by default.
        var cut = Render<InfoCircle>(ps => ps.Add(p => p.Title, "Aide"));
        Assert.Equal("Aide", cut.Find("i.fa-info-circle").GetAttribute("title"));

        // Only IsShown changes on this render, and afterwards no <i> element is left.
        cut.Render(ps => ps.Add(p => p.IsShown, false));
        Assert.Empty(cut.FindAll("i"));
    }
}

public class NavLinkWithCallbackTests : BunitContext
{
    [Fact]
    public void ReplacesAnExistingCallbackUriByTheEncodedCallBackUri()
    {
        var cut = Render<NavLinkWithCallback>(ps => ps
            .Add(p => p.Href, "/login?CallbackUri=old&lang=fr")
            .Add(p => p.CallBackUri, "https://app/page?id=1"));

        // The old CallbackUri is dropped even though its case differs and lang is kept.
        // callbackUri is appended with the URL percent-encoded: ':' becomes %3A, '/' becomes %2F,
        // '?' becomes %3F and '=' becomes %3D.
        Assert.Equal("/login?lang=fr&callbackUri=https%3A%2F%2Fapp%2Fpage%3Fid%3D1", cut.Find("a").GetAttribute("href"));
    }

    [Fact]
    public void UsesTheCurrentAddressWhenNoCallBackUriIsGiven()
    {
        var cut = Render<NavLinkWithCallback>(ps => ps.Add(p => p.Href, "/login"));

        Assert.Equal("/login?callbackUri=http%3A%2F%2Flocalhost%2F", cut.Find("a").GetAttribute("href"));
    }
}

public class EnsureConnexionTests : BunitContext, IAsyncLifetime
{
    private readonly JSRuntimeInvocationHandler<string> _readyState;

    public EnsureConnexionTests()
    {
        // The real DomHelper is registered, so its JavaScript calls go to the bunit module set up
        // below.
        Services.AddScoped<IDomHelper, DomHelper>();
        // The path must be the one DomHelper imports; in bunit's default strict mode an unplanned
        // call fails.
        var module = JSInterop.SetupModule("./_content/com.evrivo.lib.BlazorComponents/js/domHelper.js");
        // Any element yields a nested module reference, which is then passed to getStatusIframe.
        module.SetupModule("getIJSObjectReference", _ => true);
        // The handler is left unanswered and stored, so the component stays in its loading state
        // until RenderFor completes it.
        _readyState = module.Setup<string>("getStatusIframe", _ => true);
    }

    public Task InitializeAsync() => Task.CompletedTask;

    // DomHelper, like the app's scoped services, is only disposed asynchronously.
    Task IAsyncLifetime.DisposeAsync() => base.DisposeAsync().AsTask();

    // The first request of a test run can take more than bunit's default second.
    private static readonly TimeSpan Answer = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Renders with one markup string per state, checks the loading view and the iframe source
    /// while the ready state is still pending, then answers complete.
    /// </summary>
    private IRenderedComponent<EnsureConnexion> RenderFor(string url)
    {
        var cut = Render<EnsureConnexion>(ps => ps
            .Add(p => p.Url, url)
            .Add(p => p.Loading, "<p>loading</p>")
            .Add(p => p.Connect, "<p>connect</p>")
            .Add(p => p.Error, "<p>error</p>"));
        Assert.Equal("loading", cut.Find("p").TextContent);
        Assert.Equal(url, cut.Find("iframe").GetAttribute("src"));
        // Answering only after the asserts ensures they observed the loading state rather than a
        // later one.
        _readyState.SetResult("complete");
        return cut;
    }

    [Fact]
    public void ShowsConnectWhenTheServiceSaysConnected()
    {
        using var server = new JsonServer(200, "{\"isConnected\":true}");
        var cut = RenderFor(server.Url);

        cut.WaitForAssertion(() => Assert.Equal("connect", cut.Find("p").TextContent), Answer);
        // Once the service has answered connected, the iframe is no longer rendered.
        Assert.Empty(cut.FindAll("iframe"));
    }

    [Theory]
    [InlineData(200, "{\"isConnected\":false}")]
    [InlineData(500, "{\"isConnected\":true}")]
    public void ShowsErrorWhenTheServiceSaysNoOrFails(int status, string body)
    {
        // A false answer and an HTTP 500 both end in the error markup, even though the 500 body
        // says true.
        using var server = new JsonServer(status, body);
        var cut = RenderFor(server.Url);

        cut.WaitForAssertion(() => Assert.Equal("error", cut.Find("p").TextContent), Answer);
    }

    /// <summary>Answers every request on a loopback port with the same status and JSON body.</summary>
    private sealed class JsonServer : IDisposable
    {
        private readonly HttpListener _listener = new();

        public string Url { get; }

        public JsonServer(int status, string body)
        {
            // Port 0 lets the operating system choose a free loopback port. The probe is stopped
            // so HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // The URL ends with '/', as HttpListener prefixes require.
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The loop runs in the background and gives every request the same status, content
            // type and body until the listener is closed.
            _ = Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body));
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// Closing the listener makes IsListening false, which ends the answering loop.
        /// </summary>
        public void Dispose() => _listener.Close();
    }
}
