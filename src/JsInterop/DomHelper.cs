/*
 * Wraps a JavaScript module served with this library. The module is imported lazily on the first
 * call to any method, and every method awaits that one shared import before invoking the matching
 * exported function.
 */
using com.evrivo.lib.BlazorComponents.Models.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.JsInterop;

public class DomHelper : IAsyncDisposable, IDomHelper
{
	private readonly Lazy<Task<IJSObjectReference>> moduleTask;

	public DomHelper(IJSRuntime jsRuntime)
	{
		// The Lazy wrapper lets the first caller start the import while later callers share the
		// same task.
		moduleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>("import",
			"./_content/com.evrivo.lib.BlazorComponents/js/domHelper.js").AsTask());
	}

	public async ValueTask<IJSObjectReference> GetIJSObjectReference(ElementReference target)
	{
		return await (await moduleTask.Value).InvokeAsync<IJSObjectReference>("getIJSObjectReference", target);
	}

	public async ValueTask<EDocumentReadyState> GetStatusIframe(IJSObjectReference target)
	{
		string readyState = await (await moduleTask.Value).InvokeAsync<string>("getStatusIframe", target);
		// Maps the document ready-state strings to the enum; any other string throws.
		switch (readyState)
		{
			case "loading":
				return EDocumentReadyState.Loading;
			case "interactive":
				return EDocumentReadyState.Interactive;
			case "complete":
				return EDocumentReadyState.Complete;
			default:
				throw new Exception("readyState invalid");
		}
	}

	public async ValueTask<string> GetContentElementReference(IJSObjectReference target)
	{
		return await (await moduleTask.Value).InvokeAsync<string>("getContentElementReference", target);
	}

	public async ValueTask SetContentElementReference(IJSObjectReference target, string? content)
	{
		// The returned string is read but discarded.
		await (await moduleTask.Value).InvokeAsync<string>("setContentElementReference", target, content);
	}
	
	public async ValueTask DisposeAsync()
	{
		// Skips disposal when no call ever started the import, so disposing never triggers one.
		if (moduleTask.IsValueCreated)
		{
			var module = await moduleTask.Value;
			await module.DisposeAsync();
		}
	}
}
