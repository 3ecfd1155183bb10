/*
 * Tests DomHelper against a bunit mock of its JavaScript module and tests the DidParameterChange
 * extension on a ParameterView. Each DomHelper test sets up only the module functions it calls and
 * checks which functions were invoked, in what order and with which arguments. It also checks how
 * ready-state strings map to EDocumentReadyState.
 */
using com.evrivo.lib.BlazorComponents.Extensions;
using com.evrivo.lib.BlazorComponents.JsInterop;
using com.evrivo.lib.BlazorComponents.Models.Enums;
using Microsoft.AspNetCore.Components;

namespace com.evrivo.lib.BlazorComponents.Tests;

public class DomHelperTests : BunitContext
{
    private readonly BunitJSInterop _module;
    private readonly DomHelper _domHelper;

    public DomHelperTests()
    {
        // The path is the one DomHelper imports, so its calls land on this module.
        _module = JSInterop.SetupModule("./_content/com.evrivo.lib.BlazorComponents/js/domHelper.js");
        // DomHelper is built directly on bunit's runtime, without dependency injection.
        _domHelper = new DomHelper(JSInterop.JSRuntime);
    }

    [Fact]
    public async Task EachCallInvokesItsFunctionOfTheModule()
    {
        _module.SetupModule("getIJSObjectReference", _ => true);
        _module.Setup<string>("getContentElementReference", _ => true).SetResult("<b>x</b>");
        _module.Setup<string>("setContentElementReference", _ => true).SetResult("");

        var element = await _domHelper.GetIJSObjectReference(new ElementReference("div"));
        await _domHelper.SetContentElementReference(element, "<b>x</b>");
        var content = await _domHelper.GetContentElementReference(element);

        Assert.Equal("<b>x</b>", content);
        // The module records only its own functions, in call order.
        Assert.Equal(
            ["getIJSObjectReference", "setContentElementReference", "getContentElementReference"],
            _module.Invocations.Select(i => i.Identifier));
        // The object reference returned earlier is passed back first, followed by the content.
        Assert.Equal([element, "<b>x</b>"], _module.Invocations["setContentElementReference"].Single().Arguments);
    }

    [Theory]
    [InlineData("loading", EDocumentReadyState.Loading)]
    [InlineData("interactive", EDocumentReadyState.Interactive)]
    [InlineData("complete", EDocumentReadyState.Complete)]
    public async Task GetStatusIframeMapsTheReadyState(string readyState, EDocumentReadyState expected)
    {
        _module.Setup<string>("getStatusIframe", _ => true).SetResult(readyState);

        // The mock matches any argument, so a null target is enough here.
        Assert.Equal(expected, await _domHelper.GetStatusIframe(null!));
    }

    [Fact]
    public async Task GetStatusIframeThrowsOnAnUnknownReadyState()
    {
        _module.Setup<string>("getStatusIframe", _ => true).SetResult("unloaded");

        // Assert.ThrowsAsync requires exactly Exception, not a subclass.
        await Assert.ThrowsAsync<Exception>(async () => await _domHelper.GetStatusIframe(null!));
    }
}

public class ParameterViewExtensionsTests
{
    private readonly ParameterView _parameters = ParameterView.FromDictionary(new Dictionary<string, object?> { ["Value"] = 2 });

    [Fact]
    public void DidParameterChangeIsTrueOnlyForAChangedValueInTheView()
    {
        // True only when the view holds the name and its value differs from the one given. An
        // absent name gives false even for a different value.
        Assert.True(_parameters.DidParameterChange("Value", 1));
        Assert.False(_parameters.DidParameterChange("Value", 2));
        Assert.False(_parameters.DidParameterChange("Other", 1));
    }
}
