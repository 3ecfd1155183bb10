/*
 * Renders one <i> icon in one of three forms chosen by State: enabled, with title and click
 * handler; hidden, with neither; or grayed, with a title but no click handler. Each form sits in
 * its own ConditionalDisplayBlock, which gets a predicate on State and the form as child content,
 * and Class is always placed before the state's own CSS class.
 */
using com.evrivo.lib.BlazorComponents.Components.ConditionalDisplayBlocks;
using com.evrivo.lib.BlazorComponents.Models.Enums;
using Microsoft.AspNetCore.Components;
using System;

namespace com.evrivo.lib.BlazorComponents.Components;

public class CustomIcon : ComponentBase
{
	[Parameter]
	public EIconButtonState State { get; set; }
	[Parameter]
	public Action? OnClick { get; set; }
	[Parameter]
	public string Title { get; set; } = "";
	[Parameter]
	public string Class { get; set; } = "";
	[Parameter]
	public string Style { get; set; } = "";
	/// <summary>
	/// Default CSS classes per state, any of which a caller may replace; each is joined to Class by
	/// one space, so Class "big" when enabled gives "big CustomIcon_enabledIcon".
	/// </summary>
	[Parameter]
	public string EnabledClass { get; set; } = "CustomIcon_enabledIcon";
	[Parameter]
	public string GrayedClass { get; set; } = "CustomIcon_disabledIcon";
	[Parameter]
	public string HiddenClass { get; set; } = "CustomIcon_hiddenIcon";

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
	{
		builder.OpenComponent<ConditionalDisplayBlock>(0);
		// The three predicates compare State to distinct values, so at most one is true at a time;
		// each reads State when invoked, not when built.
		builder.AddAttribute(1, "ShowDataCondition", new ConditionalDisplayBlock.ShowDataConditionDelegate(() => State == EIconButtonState.Enabled));
		builder.AddAttribute(2, "ChildContent", (RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder2)
		{
			builder2.OpenElement(3, "i");
			builder2.AddAttribute(4, "style", Style);
			builder2.AddAttribute(5, "class", Class + " " + EnabledClass);
			builder2.AddAttribute(6, "title", Title);
			// Only the enabled form wires OnClick, so clicking a grayed or hidden icon invokes
			// nothing.
			builder2.AddAttribute(7, "onclick", OnClick);
			builder2.AddAttribute(8, "aria-hidden", "true");
			builder2.CloseElement();
		}
		);
		builder.CloseComponent();
		// Sequence numbers are fixed per position so renders can be matched frame by frame; a new
		// frame needs a number not used elsewhere here.
		builder.AddMarkupContent(9, "\n");

		builder.OpenComponent<ConditionalDisplayBlock>(10);
		builder.AddAttribute(11, "ShowDataCondition", new ConditionalDisplayBlock.ShowDataConditionDelegate(() => State == EIconButtonState.Hidden));
		builder.AddAttribute(12, "ChildContent", (RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder2)
		{
			builder2.OpenElement(13, "i");
			builder2.AddAttribute(14, "style", Style);
			builder2.AddAttribute(15, "class", Class + " " + HiddenClass);
			// The hidden form has no title attribute, so it shows no tooltip.
			builder2.AddAttribute(16, "aria-hidden", "true");
			builder2.CloseElement();
		}
		);
		builder.CloseComponent();
		builder.AddMarkupContent(17, "\n");

		builder.OpenComponent<ConditionalDisplayBlock>(18);
		builder.AddAttribute(19, "ShowDataCondition", new ConditionalDisplayBlock.ShowDataConditionDelegate(() => State == EIconButtonState.Grayed));
		builder.AddAttribute(20, "ChildContent", (RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder2)
		{
			builder2.OpenElement(21, "i");
			builder2.AddAttribute(22, "style", Style);
			builder2.AddAttribute(23, "class", Class + " " + GrayedClass);
			builder2.AddAttribute(24, "title", Title);
			builder2.AddAttribute(25, "aria-hidden", "true");
			builder2.CloseElement();
		}
		);
		builder.CloseComponent();
	}
}
