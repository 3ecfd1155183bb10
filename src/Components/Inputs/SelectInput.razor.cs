/*
 * Renders an HTML select in which each option carries a typed value, serialized to JSON in the
 * option's value attribute so that the chosen string can be turned back into TValue. An option is
 * marked selected when its value's ToString text equals that of the current Value. When Disabled
 * is set, the select gets the disabled attribute and no change handler. Otherwise a change
 * deserializes the chosen option's value, passes it through ValueChanged for two-way binding, and
 * then runs OnChange and OnChangeAsync in that order.
 */
#region

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

#endregion

namespace com.evrivo.lib.BlazorComponents.Components.Inputs;

#region

using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

#endregion

public class SelectInput<TValue> : ComponentBase
{
    /// <summary>
    ///     Liste des valeurs du champ de saisie
    /// </summary>
    [Parameter]
    public IEnumerable<SelectInputItem> Datas { get; set; } = new List<SelectInputItem>();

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
    ///     Si la valeur est vide au démarrage
    /// </summary>
    [Parameter]
    public bool StartEmptyValue { get; set; }

    /// <summary>
    ///     Valeur du champ de saisie
    /// </summary>
    [Parameter]
    public TValue Value { get; set; }

    /// <summary>
    ///     Lors du changement de la valeur du champ de saisie
    /// </summary>
    [Parameter]
    public EventCallback<TValue> ValueChanged { get; set; }

    /// <summary>
    ///     Style CSS du composant
    /// </summary>
    [Parameter]
    public string SelectStyle { get; set; }

    /// <summary>
    ///     Style CSS des options du composant
    /// </summary>
    [Parameter]
    public string OptionStyle { get; set; }

    /// <summary>
    /// CSS class of the select element, used by both the disabled and the editable render.
    /// </summary>
    [Parameter]
    public string SelectClass { get; set; }

    /// <summary>
    /// CSS class put on every option element.
    /// </summary>
    [Parameter]
    public string OptionClass { get; set; }

    /// <summary>
    ///     Indique si le champ de saisie est bloqué pour l'utilisateur
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    ///     Rendu visuel du composant
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Disabled)
        {
            // Champ bloqué : aucune action lors du changement
            builder.OpenElement(0, "select");
            builder.AddAttribute(1, "style", SelectStyle);
            builder.AddAttribute(2, "class", SelectClass);
            builder.AddAttribute(3, "disabled");
            foreach (var item in Datas)
            {
                // Matching goes by ToString text rather than by equality; when both values are
                // null, null == null is true, so a null item is selected for a null Value.
                var isSelected = item.Value?.ToString() == Value?.ToString();
                builder.OpenElement(4, "option");
                builder.AddAttribute(5, "style", OptionStyle);
                builder.AddAttribute(6, "class", OptionClass);
                // The option value holds the JSON of item.Value: a string a becomes "a" with its
                // quotes, and the int 3 becomes 3. selectChanged reverses this with
                // DeserializeObject.
                builder.AddAttribute(7, "value", JsonConvert.SerializeObject(item.Value));
                // Blazor renders a boolean attribute only when it is true, so unmatched options
                // carry no selected attribute at all.
                builder.AddAttribute(8, "selected", isSelected);
                builder.AddContent(9, item.Affichage);
                builder.CloseElement();
            }

            builder.CloseElement();
            return;
        }

        // Sequence numbers from 10 on differ from those of the disabled branch, so that Blazor's
        // diff treats the two select elements as separate code locations when Disabled changes.
        builder.OpenElement(10, "select");
        builder.AddAttribute<ChangeEventArgs>(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, selectChanged));
        builder.AddAttribute(12, "style", SelectStyle);
        builder.AddAttribute(13, "class", SelectClass);

        // Option vide au démarrage
        if (StartEmptyValue)
        {
            // This option has no value attribute and no text, so choosing it sends an empty string
            // to selectChanged.
            builder.OpenElement(14, "option");
            builder.CloseElement();
        }

        foreach (var item in Datas)
        {
            var isSelected = item.Value?.ToString() == Value?.ToString();
            builder.OpenElement(15, "option");
            builder.AddAttribute(16, "style", OptionStyle);
            builder.AddAttribute(17, "class", OptionClass);
            builder.AddAttribute(18, "value", JsonConvert.SerializeObject(item.Value));
            builder.AddAttribute(19, "selected", isSelected);
            builder.AddContent(20, item.Affichage);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Handles the select's change event. It reads the chosen option's JSON (or "{}" when the event
    /// carries no value), deserializes it into TValue, stores it, and then notifies the parent.
    /// </summary>
    private async Task selectChanged(ChangeEventArgs args)
    {
        // Récupération de la nouvelle valeur sélectionnée
        Value = JsonConvert.DeserializeObject<TValue>(args.Value?.ToString() ?? "{}");
        // ValueChanged is awaited before the callbacks, so a bound parent already holds the new
        // value when OnChange or OnChangeAsync runs.
        await ValueChanged.InvokeAsync(Value);

        // Lancement de l'action lors du changement de la valeur 
        OnChange?.Invoke();
        // The synchronous callback always runs before the asynchronous one.
        if (OnChangeAsync is not null) await OnChangeAsync();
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
    ///     Un élément du champ de saisie
    /// </summary>
    public class SelectInputItem
    {
        /// <summary>
        /// Text shown inside the option.
        /// </summary>
        public string Affichage { get; set; }

        /// <summary>
        /// Typed value serialized into the option's value attribute and compared with Value to
        /// decide which option is selected.
        /// </summary>
        public TValue Value { get; set; }
    }
}
