/*
 * Checks a remote session in two stages. The first render places a hidden zero-size iframe on Url
 * and polls its ready state until it reports complete. The iframe is then dropped and a
 * cross-origin GET with browser credentials goes to the same Url, whose reply picks Connect or
 * Error to replace Loading. Etat decides which fragment BuildRenderTree shows, and _useIframe
 * decides whether the iframe is rendered.
 */
using System.Threading.Tasks;
using System;
using Microsoft.AspNetCore.Components;
using System.Net.Http;
using com.evrivo.lib.BlazorComponents.JsInterop;
using Microsoft.JSInterop;
using Com.Evrivo.Lib.WebUtils;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Net.Http.Headers;

namespace com.evrivo.lib.BlazorComponents.Components;

public class EnsureConnexion : ComponentBase
{
	bool _useIframe = true;
    [Inject] IDomHelper _domHelper { get; set; }
    [Parameter]
	public string Url { get; set; }
	[Parameter]
	public RenderFragment Loading { get; set; }
	[Parameter]
	public RenderFragment Connect { get; set; }
	[Parameter]
	public RenderFragment Error { get; set; }

	ElementReference iframe;
	IJSObjectReference jsiframe;
	/// <summary>
	/// Starts at Default, which renders no fragment; OnInitializedAsync sets Loading before the
	/// first render.
	/// </summary>
	private EEnsureConnexionEtat Etat { get; set; }

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		switch (Etat)
		{
            case EEnsureConnexionEtat.Loading :
				__builder.AddContent(0, Loading);
				break;
            case EEnsureConnexionEtat.Connect:
                __builder.AddContent(1, Connect);
                break;
            case EEnsureConnexionEtat.Error:
                __builder.AddContent(2, Error);
                break;

        }        
        if (_useIframe)
		{
	    	__builder.OpenElement(3, "iframe");
		    __builder.AddAttribute(4, "src", Url);
		    __builder.AddAttribute(5, "style", "display:none;");
		    __builder.AddAttribute(6, "height", "0");
		    __builder.AddAttribute(7, "width", "0");
		    // Fills iframe during the first render, which OnAfterRenderAsync needs before it can
		    // ask the JS helper for the iframe's state.
		    __builder.AddElementReferenceCapture(8, (__value) => {
                iframe = __value;
            }
            );
		    __builder.CloseElement();
		}
        
	}


	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();

		Etat = EEnsureConnexionEtat.Loading;
    }

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		await base.OnAfterRenderAsync(firstRender);
		if (firstRender)
		{
			jsiframe = await _domHelper.GetIJSObjectReference(iframe);

			var readyState = await _domHelper.GetStatusIframe(jsiframe);
			// Polls about every 100 ms until the iframe document reports complete; a state string
			// the helper doesn't map throws out of this method.
			while (readyState != Models.Enums.EDocumentReadyState.Complete)
			{
				readyState = await _domHelper.GetStatusIframe(jsiframe);
				await Task.Delay(100);
			}
			await jsiframe.DisposeAsync();
            // Takes effect at the next render, triggered by StateHasChanged below, which then
            // omits the iframe.
            _useIframe = false;

			Connector? connector = new Connector();
			var wsRequestSender = new WebServiceRequestSender<Connector>(Url, HttpMethod.Get);
			wsRequestSender.RequestConfigurator += ConfigureRequestMessage;

			try
			{
				// If the send throws, connector keeps its new instance with IsConnected false, so
				// the outcome is Error, the same as for a null reply.
				connector = await wsRequestSender.SendRequest();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}

			if (connector != null && connector.IsConnected)
			{
				Etat = EEnsureConnexionEtat.Connect;
			}
			else
			{
				Etat = EEnsureConnexionEtat.Error;
			}
			StateHasChanged();
		}
	}

    private void ConfigureRequestMessage(HttpRequestMessage request)
    {
		// dialogue cross-origin
        request.SetBrowserRequestMode(BrowserRequestMode.Cors);
        request.SetBrowserRequestCredentials(BrowserRequestCredentials.Include);
    }

    public class Connector
	{
		public bool IsConnected { get; set; } = false;
	}

	public enum EEnsureConnexionEtat
	{
		Default,
		Loading,
		Connect,
		Error,
	}

}
