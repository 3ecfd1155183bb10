using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace com.evrivo.lib.BlazorComponents.Components.ConditionalDisplayBlocks;

/// <summary>
///     Affiche son contenu uniquement lorsque la condition est vraie
/// </summary>
public class ConditionalDisplayBlock : ComponentBase
{
    public delegate bool ShowDataConditionDelegate();

    /// <summary>
    ///     Condition d'affichage, évaluée à chaque rendu
    /// </summary>
    [Parameter]
    public ShowDataConditionDelegate? ShowDataCondition { get; set; }

    /// <summary>
    ///     Contenu du composant
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ShowDataCondition?.Invoke() == true)
            builder.AddContent(0, ChildContent);
    }
}
