/*
 * JavaScript interop for the DOM: get an object reference for an element, then pass it to read an
 * iframe's ready state or to read or write content.
 */
using com.evrivo.lib.BlazorComponents.Models.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace com.evrivo.lib.BlazorComponents.JsInterop;

public interface IDomHelper
{
	ValueTask<IJSObjectReference> GetIJSObjectReference(ElementReference target);

	ValueTask<EDocumentReadyState> GetStatusIframe(IJSObjectReference target);

	ValueTask<string> GetContentElementReference(IJSObjectReference target);

	ValueTask SetContentElementReference(IJSObjectReference target, string? content);
}
