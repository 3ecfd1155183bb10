/*
 * Renders an editable textarea, or a plain div showing the text when Disabled or ReadOnly is set.
 * Each keystroke copies the text into Value, reports it through ValueChanged for two-way binding,
 * then runs OnInput and OnInputAsync. The browser's change event reports Value again and then runs
 * OnChange and OnChangeAsync. Clear empties Value, reports it and re-renders through UpdateView.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Linq.Expressions;

namespace com.evrivo.lib.BlazorComponents.Components.Inputs
{
    public class AreaInput : ComponentBase
    {
        private string Id = Guid.NewGuid().ToString();


        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Either flag selects the div branch; the two branches use separate sequence numbers
            // (0 to 7 and 8 to 11) so the renderer can tell the elements apart when the flags
            // switch.
            if (!Disabled && !ReadOnly)
            {
                __builder.OpenElement(0, "textarea");
                __builder.AddAttribute(1, "style", Style);
                __builder.AddAttribute(2, "class", Class);
                __builder.AddAttribute(3, "placeholder", Placeholder);
                // oninput fires on every keystroke, so Value follows the text while typing rather
                // than only when focus leaves.
                __builder.AddAttribute(4, "oninput", async (Microsoft.AspNetCore.Components.ChangeEventArgs args) =>
                {
                    await OnInputEvent(args);
                });
                __builder.AddAttribute(5, "onchange", async () =>
                {
                    await OnValueChanged();
                });
                __builder.AddAttribute(6, "value", Value);

                __builder.AddContent(7, Value);
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(8, "div");
                // The class is appended after a space so it joins any given Class; with Class null
                // the result is just " disabled".
                __builder.AddAttribute(9, "class", Class + " disabled");
                __builder.AddAttribute(10, "style", Style);

                __builder.AddContent(11, Value);

                __builder.CloseElement();
            }
        }

        [Parameter] public string? Class { get; set; }
        [Parameter] public string? Style { get; set; }
        [Parameter] public string? Value { get; set; }

        [Parameter] public bool Disabled { get; set; }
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

        [Parameter] public EventCallback<string> ValueChanged { get; set; }

        public async Task Clear()
        {
            Value = string.Empty;
            await ValueChanged.InvokeAsync(Value);
            await UpdateView();
        }

        private async Task OnInputEvent(ChangeEventArgs args)
        {
            // For a textarea input event the value arrives as the current text string.
            Value = (string)args.Value;
            await ValueChanged.InvokeAsync(Value);
            OnInput?.Invoke();

            if (OnInputAsync != null)
                await OnInputAsync();
        }

        private async Task OnValueChanged()
        {
            // No event data is read here; the value reported is the one already stored by the last
            // input event.
            await ValueChanged.InvokeAsync(Value);
            OnChange?.Invoke();

            if (OnChangeAsync != null)
                await OnChangeAsync();
        }

        public async Task UpdateView()
        {
            // StateHasChanged only queues a render; awaiting the short delay yields so the queued
            // render can run before the caller continues.
            StateHasChanged();
            await Task.Delay(1);
        }
    }
}
