/*
 * Renders a NavLink whose Href is rebuilt on each render to carry a callbackUri query parameter,
 * taken from CallBackUri or, when that is null, the current page address.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using System;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;

namespace com.evrivo.lib.BlazorComponents.Components;

public class NavLinkWithCallback : ComponentBase
{
    /// <summary>
    /// Gets or sets the content to be rendered inside the <see cref="NavLink"/>.
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public string? Href { get; set; }
    [Parameter]
    public string? CallBackUri { get; set; }
    [Parameter]
    public string? Title { get; set; }

    [Inject]
    NavigationManager NavigationManager { get; set; }
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenComponent<NavLink>(0);
        builder.AddAttribute(1, "Href", UpdatedHref());
		builder.AddAttribute(2, "title", Title);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder2)
		{
			builder2.AddContent(4, ChildContent);
		}
		);
		builder.CloseComponent();
    }

    private string? UpdatedHref()
    {
        if (string.IsNullOrWhiteSpace(Href))
        {
            return null;
        }

        string lHref = Href;

        // Removes every existing callbackUri parameter in any letter case but keeps its leading
        // separator: "/p?callbackUri=x&a=1" becomes "/p?a=1", and "/p?a=1&callbackUri=x" becomes
        // "/p?a=1&".
        lHref = Regex.Replace(lHref, @"([?&])+[cC][Aa][Ll][Ll][Bb][Aa][Cc][Kk][Uu][Rr][Ii]=[^&]*&?", "$1");

        // Adds a separator only when none is last: "/p" gets "?" and "/p?a=1" gets "&".
        if (!lHref.EndsWith("?") && !lHref.EndsWith("&"))
        {
            if (lHref.Contains("?"))
                lHref += "&";
            else
                lHref += "?";
        }
        // URL-encodes the value so its own ? and & can't split the query.
        lHref += "callbackUri=" + UrlEncoder.Default.Encode(CallBackUri ?? NavigationManager.Uri);
		return lHref;
    }
}
