/*
 * Shows a Font Awesome information icon whose title attribute gives the hover text. The icon is
 * wrapped in a ConditionalDisplayBlock, which is handed a delegate that reads IsShown. The icon
 * size comes from FontSize, and its colour comes from Class, whose default points to a CSS rule
 * written inline after the block.
 */
#region

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using com.evrivo.lib.BlazorComponents.Components.ConditionalDisplayBlocks;

#endregion

namespace com.evrivo.lib.BlazorComponents.Components.Infos;

public class InfoCircle : ComponentBase
{
    [Parameter] public EventCallback<bool> IsShownChanged { get; set; }

    /// <summary>
    ///     Texte affiché au survol de l'icône d'information
    /// </summary>
    [Parameter]
    public string Title { get; set; }

    /// <summary>
    ///     Si l'icône est affichée ou non
    /// </summary>
    [Parameter]
    public bool IsShown { get; set; } = true;

    /// <summary>
    ///     Taille de l'icône
    /// </summary>
    [Parameter]
    public string FontSize { get; set; } = "1.5rem";

    /// <summary>
    ///     Classe CSS de l'icône
    /// </summary>
    [Parameter]
    public string Class { get; set; } = "info-circle-default-color";

    /// <summary>
    ///     Rendu visuel du composant
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ConditionalDisplayBlock>(0);
        // A delegate is passed instead of a value, so the block reads IsShown whenever it calls
        // the delegate.
        builder.AddAttribute(1, "ShowDataCondition", new ConditionalDisplayBlock.ShowDataConditionDelegate(() => IsShown));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            // Icône d'information
            content.OpenElement(3, "i");
            content.AddAttribute(4, "class", "fa fa-info-circle " + Class);
            // Example: the default FontSize gives the style "font-size:1.5rem;".
            content.AddAttribute(5, "style", "font-size:" + FontSize + ";");
            // aria-hidden hides the icon from screen readers, while the title still shows on
            // hover.
            content.AddAttribute(6, "aria-hidden", "true");
            content.AddAttribute(7, "title", Title);
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(8, "\n");
        // Every instance writes this style tag, which defines the default colour class from the
        // --color-primary CSS variable; it has no effect when a different Class is given.
        builder.AddMarkupContent(9, "<style>\n.info-circle-default-color{\n\t\tcolor: var(--color-primary);\n}\n</style>");
    }
}
