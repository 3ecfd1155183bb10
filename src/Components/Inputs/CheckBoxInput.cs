/*
 * Renders a checkbox input whose checked state follows Value and which can be disabled. When the
 * user toggles it, the new bool from the change event becomes Value, is reported through
 * ValueChanged for two-way binding, and then OnChange and OnChangeAsync run in that order. Clear
 * sets Value to false, reports it and re-renders, but runs neither change callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace com.evrivo.lib.BlazorComponents.Components.Inputs
{
    /// <summary>Represents a checkbox input where a bool value can be input</summary>
    public class CheckBoxInput : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "input");
            __builder.AddAttribute(1, "type", "checkbox");
            __builder.AddAttribute(2, "class", Class);
            __builder.AddAttribute(3, "value", Value);
            // The checked attribute, not value, decides whether the box is shown ticked.
            __builder.AddAttribute(4, "checked", Value);
            // Blazor leaves out a bool attribute whose value is false, so disabled appears on the
            // element only when Disabled is true.
            __builder.AddAttribute(5, "disabled", Disabled);
            __builder.AddAttribute(6, "onchange", async (ChangeEventArgs args) =>
            {
                await OnValueChanged(args);
            });
            __builder.AddAttribute(7, "style", Style);
            __builder.CloseElement();
        }

        /// <summary>Style class to be added to the checkbox element.</summary>
        [Parameter] public string? Class { get; set; }
        [Parameter] public string? Style { get; set; }

        /// <summary>Boolean value of the checkbox.</summary>
        [Parameter] public bool Value { get; set; }
        /// <summary>Flag if the checkbox input should be disabled.</summary>
        [Parameter] public bool Disabled { get; set; }
        /// <summary>Method that is executed when the value was changed</summary>
        [Parameter] public OnChangeMethod? OnChange { get; set; }
        public delegate void OnChangeMethod();
        /// <summary>Async method that is executed when the value was changed</summary>
        [Parameter] public OnChangeMethodAsync? OnChangeAsync { get; set; }
        public delegate Task OnChangeMethodAsync();
        /// <summary>Event to notify when the value has changed.</summary>
        [Parameter] public EventCallback<bool> ValueChanged { get; set; }

        /// <summary>Clears the value of the input, setting the bool value to false.</summary>
        public async Task Clear()
        {
            // Value is set before the callback so a bound parent receives false and the following
            // render shows the box unticked.
            Value = false;
            await ValueChanged.InvokeAsync(Value);
            StateHasChanged();
        }

        /// <summary>Event that is executed when the value in the input was changed.</summary>
        private async Task OnValueChanged(ChangeEventArgs args)
        {
            // For a checkbox change event Blazor supplies a bool, so the cast takes the new ticked
            // state directly.
            Value = (bool)args.Value;
            await ValueChanged.InvokeAsync(Value);
            OnChange?.Invoke();

            if (OnChangeAsync != null)
                await OnChangeAsync();
        }
    }
}
