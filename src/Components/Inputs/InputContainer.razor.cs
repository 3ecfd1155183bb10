/*
 * Wraps any child content in two nested divs with a label in front, so that each form field gets
 * the same caption layout. The caption comes from Name, with " *" added when Obligatoire is set.
 * Style goes on the outer div and NameStyle on the label. The render tree is built by hand with
 * fixed sequence numbers, one per code location.
 */
#region

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

#endregion

namespace com.evrivo.lib.BlazorComponents.Components.Inputs;

#region

using System.Diagnostics.CodeAnalysis;

#endregion

[SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
public class InputContainer : ComponentBase
{
    /// <summary>
    ///     Texte a afficher pour le nom d'un champ de saisie
    /// </summary>
    [Parameter]
    public string Name { get; set; }

    /// <summary>
    ///     Contenu du composant
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    ///     Si le champ est obligaote, cela ajoute une * au nom
    /// </summary>
    [Parameter]
    public bool Obligatoire { get; set; }

    /// <summary>
    ///     Style CSS du composant
    /// </summary>
    [Parameter]
    public string Style { get; set; }

    /// <summary>
    ///     Style CSS du nom du champ
    /// </summary>
    [Parameter]
    public string NameStyle { get; set; }

    /// <summary>
    /// Example: Name "Email" with Obligatoire true renders "Email *"; a null Name with Obligatoire
    /// true gives " *", because string concatenation treats null as empty.
    /// </summary>
    private string _name => Obligatoire ? Name + " *" : Name;

    /// <summary>
    ///     Rendu visuel du composant
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "InputContainer_mainContainer");
        builder.AddAttribute(2, "style", Style);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "InputContainer_container");

        // Nom du champ
        builder.OpenElement(5, "label");
        builder.AddAttribute(6, "class", "InputContainer_name");
        builder.AddAttribute(7, "style", NameStyle);
        builder.AddContent(8, _name);
        builder.CloseElement();

        // Adds whitespace as a text node between the label and the content div, so spacing can
        // change if the layout renders whitespace.
        builder.AddMarkupContent(9, "\n\t\t");

        // Contenu du champ
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "InputContainer_content");
        builder.AddContent(12, ChildContent);
        builder.CloseElement();

        // Closes the inner container div and then the outer main div, in reverse order of opening,
        // because every OpenElement needs its matching CloseElement.
        builder.CloseElement();
        builder.CloseElement();
    }
}
