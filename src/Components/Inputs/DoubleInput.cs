/*
 * Renders a number input bound to a nullable double. Each keystroke is parsed: parseable text
 * becomes Value and is reported through ValueChanged, while anything else, an empty field
 * included, goes through Clear, which sets Value to null, reports that and re-renders. OnInput and
 * OnInputAsync then run in both cases. The change event reports the current Value again before
 * OnChange and OnChangeAsync.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace com.evrivo.lib.BlazorComponents.Components.Inputs
{
    public class DoubleInput : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "input");
            __builder.AddAttribute(1, "type", "number");
            // With ReadOnly false the class ends in a trailing space, for example "field ".
            __builder.AddAttribute(2, "class", InputClass + " " + (ReadOnly ? "disabled" : ""));
            __builder.AddAttribute(3, "value", Value?.ToString(CultureInfo.InvariantCulture));
            __builder.AddAttribute(4, "placeholder", Placeholder);
            __builder.AddAttribute(5, "oninput", async (ChangeEventArgs args) =>
            {
                await OnInputEvent(args);
            });
            __builder.AddAttribute(6, "onchange", async () =>
            {
                await OnValueChanged();
            });
            // ReadOnly drives the disabled attribute, so a read-only field also rejects focus and
            // typing.
            __builder.AddAttribute(7, "disabled", ReadOnly);
            __builder.CloseElement();
        }

        [Parameter] public string InputClass { get; set; }
        [Parameter] public double? Value { get; set; }
        [Parameter] public string? Placeholder { get; set; }
        [Parameter] public bool ReadOnly { get; set; }
        [Parameter] public OnChangeMethod? OnChange { get; set; }
        public delegate void OnChangeMethod();
        [Parameter] public OnChangeMethodAsync? OnChangeAsync { get; set; }
        public delegate Task OnChangeMethodAsync();

        [Parameter] public OnInputMethod? OnInput { get; set; }
        public delegate void OnInputMethod();
        [Parameter] public OnInputMethodAsync? OnInputAsync { get; set; }
        public delegate Task OnInputMethodAsync();

        [Parameter] public EventCallback<double?> ValueChanged { get; set; }

        public async Task Clear()
        {
            Value = null;

            await ValueChanged.InvokeAsync(Value);
            StateHasChanged();
        }

        private async Task OnInputEvent(ChangeEventArgs args)
        {
            // A non-string value gives null through the cast, and TryParse returns false for null,
            // so that also clears; typing "42" sets Value to 42, while an emptied field sets it to
            // null.
            if (double.TryParse(args.Value as string, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                Value = value;
                await ValueChanged.InvokeAsync(value);
            }
            else
                await Clear();

            // Runs after either branch, so input callbacks fire even when the text did not parse.
            OnInput?.Invoke();

            if (OnInputAsync != null)
                await OnInputAsync();
        }

        private async Task OnValueChanged()
        {
            await ValueChanged.InvokeAsync(Value);
            OnChange?.Invoke();

            if (OnChangeAsync != null)
                await OnChangeAsync();
        }
    }
}
