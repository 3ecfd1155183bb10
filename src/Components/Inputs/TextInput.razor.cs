/*
 * Renders a text input tied to a datalist of suggestions, or a plain div showing the value when
 * Disabled or ReadOnly is set. Each input event copies the typed text into Value, raises
 * ValueChanged and runs OnInput, then OnInputAsync. The change event, fired when the browser
 * commits the edit, raises ValueChanged again with the current Value and then runs OnChange and
 * OnChangeAsync. Clear and UpdateView let a parent holding a reference to the component reset the
 * field and request a new render. A per-instance GUID links the input to its own datalist.
 */
#region

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

#endregion

namespace com.evrivo.lib.BlazorComponents.Components.Inputs;

public class TextInput : ComponentBase
{
    /// <summary>
    /// A new GUID per instance, so that several TextInput components on one page each point their
    /// list attribute at their own datalist id.
    /// </summary>
    private string Id = Guid.NewGuid().ToString();

    /// <summary>
    ///     Classe CSS du composant
    /// </summary>
    [Parameter]
    public string Class { get; set; }

    /// <summary>
    ///     Liste des valeurs du champ de saisie
    /// </summary>
    [Parameter]
    public List<string> DataList { get; set; } = new();

    /// <summary>
    ///     Style CSS du composant
    /// </summary>
    [Parameter]
    public string Style { get; set; }

    /// <summary>
    ///     Valeur du champ de saisie
    /// </summary>
    [Parameter]
    public string Value { get; set; }

    /// <summary>
    ///     Indique si le champ de saisie est bloqué pour l'utilisateur
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    ///     Texte d'aide de saisie dans le champ, lorsque le champ est vide
    /// </summary>
    [Parameter]
    public string Placeholder { get; set; }

    /// <summary>
    /// When true, the value is shown as text in a div instead of an input, as with Disabled.
    /// </summary>
    [Parameter]
    public bool ReadOnly { get; set; }

    /// <summary>
    ///     Méthode qui sera appellé lors du changement de la valeur du champ*
    /// </summary>
    [Parameter]
    public OnChangeMethod OnChange { get; set; }

    /// <summary>
    ///     Méthode qui sera appellé lors du changement de la valeur du champ*
    /// </summary>
    [Parameter]
    public OnChangeMethodAsync OnChangeAsync { get; set; }

    /// <summary>
    ///     Méthode qui sera appellé lors de la saisie dans le champ
    /// </summary>
    [Parameter]
    public OnInputMethod OnInput { get; set; }

    /// <summary>
    ///     Méthode qui sera appellé lors de la saisie dans le champ
    /// </summary>
    [Parameter]
    public OnInputMethodAsync OnInputAsync { get; set; }

    /// <summary>
    ///     Lors du changement de la valeur du champ de saisie
    /// </summary>
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    /// <summary>
    ///     Rendu visuel du composant
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The field is editable only when neither flag is set; either flag switches to the div
        // view, which has no event handlers.
        if (!Disabled && !ReadOnly)
        {
            // Champ de saisie modifiable
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "class", Class);
            builder.AddAttribute(3, "value", Value);
            builder.AddAttribute(4, "placeholder", Placeholder);
            // Example: an Id of abc gives list="data_abc", which matches the id given to the
            // datalist below.
            builder.AddAttribute(5, "list", "data_" + Id);
            // oninput receives the ChangeEventArgs holding the typed text, while onchange takes no
            // argument and uses the Value already set by oninput.
            builder.AddAttribute(6, "oninput", new Func<ChangeEventArgs, Task>(OnInputEvent));
            builder.AddAttribute(7, "onchange", new Func<Task>(OnValueChanged));
            builder.AddAttribute(8, "style", Style);
            builder.CloseElement();
        }
        else
        {
            // Affichage de la valeur en lecture seule
            builder.OpenElement(9, "div");
            // Example: Class "field" becomes "field disabled"; a null Class gives " disabled".
            builder.AddAttribute(10, "class", Class + " disabled");
            // The caller's Style comes after the top padding, so it can override that padding.
            builder.AddAttribute(11, "style", "padding-top:0.2rem; " + Style);
            builder.AddContent(12, Value);
            builder.CloseElement();
        }

        // Liste des suggestions de saisie
        builder.OpenElement(13, "datalist");
        builder.AddAttribute(14, "id", "data_" + Id);
        // The datalist is rendered in both branches, but only the input refers to it; an empty
        // DataList gives an empty datalist.
        foreach (var data in DataList)
        {
            builder.OpenElement(15, "option");
            builder.AddAttribute(16, "value", data);
            builder.AddContent(17, data);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Empties Value, tells the parent through ValueChanged and then re-renders; neither the
    /// OnChange nor the OnInput callbacks are run.
    /// </summary>
    public async Task Clear()
    {
        Value = string.Empty;
        await ValueChanged.InvokeAsync(Value);
        await UpdateView();
    }

    /// <summary>
    ///     Méthode qui prend le relais lorsqu'un event est déclenché lors de la saisie dans le composant
    /// </summary>
    private async Task OnInputEvent(ChangeEventArgs args)
    {
        // Prise en compte de la nouvelle valeur saisie dans le champ
        Value = (string)args.Value;
        // ValueChanged is raised before OnInput, so a bound parent already sees the new text
        // inside its callbacks.
        await ValueChanged.InvokeAsync(Value);

        // Méthode CallBack lors de la saisie dans le champ
        OnInput?.Invoke();
        if (OnInputAsync is not null) await OnInputAsync();
    }

    /// <summary>
    ///     Méthode lorsque la valeur du champ change
    /// </summary>
    private async Task OnValueChanged()
    {
        // Prise en compte de la nouvelle valeur saisie dans le champ
        await ValueChanged.InvokeAsync(Value);

        // Méthode CallBack lors du changement de la valeur
        OnChange?.Invoke();
        // OnChange always runs before OnChangeAsync, and only after ValueChanged has been awaited.
        if (OnChangeAsync is not null) await OnChangeAsync();
    }

    /// <summary>
    ///     Lancement du rafraichissement de la vu du composant
    /// </summary>
    public async Task UpdateView()
    {
        // Relance du rendu visuel du composant
        StateHasChanged();
        // Awaiting a short delay yields control before the caller continues.
        await Task.Delay(1);
    }

    /// <summary>
    ///     Méthode appelée lors du changement de la valeur du champ de saisie
    /// </summary>
    public delegate void OnChangeMethod();

    /// <summary>
    ///     Méthode appelée lors du changement de la valeur du champ de saisie
    /// </summary>
    public delegate Task OnChangeMethodAsync();

    /// <summary>
    ///     Méthode appelée lors de la saisie dans le champ
    /// </summary>
    public delegate void OnInputMethod();

    /// <summary>
    ///     Méthode appelée lors de la saisie dans le champ
    /// </summary>
    public delegate Task OnInputMethodAsync();
}
