/*
 * Renders a single text box bound to a nullable long and keeps the parent's copy in step through
 * ValueChanged. Each keystroke is parsed in OnInput and pushed upward at once, while OnChange and
 * OnChangeAsync run only when the browser commits the edit in OnValueChanged. Clear can also be
 * called from outside through a component reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.Inputs
{
    public class LongInput : ComponentBase
    {
        [Parameter]
        public string InputClass { get; set; }
        [Parameter]
        public string InputStyle { get; set; }

        [Parameter]
        public long? Value { get; set; }
        [Parameter]
        public string Placeholder { get; set; }
        [Parameter]
        public OnChangeMethod OnChange { get; set; }
        public delegate void OnChangeMethod();
        [Parameter]
        public OnChangeMethodAsync OnChangeAsync { get; set; }
        public delegate Task OnChangeMethodAsync();


        [Parameter]
        public EventCallback<long?> ValueChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "class", InputClass);
            builder.AddAttribute(3, "style", InputStyle);
            builder.AddAttribute(4, "value", Value);
            builder.AddAttribute(5, "placeholder", Placeholder);
            builder.AddAttribute(6, "oninput", new Func<ChangeEventArgs, Task>(args => OnInput(args)));
            builder.AddAttribute(7, "onchange", new Func<Task>(() => OnValueChanged()));
            builder.CloseElement();
        }

        public async Task Clear()
        {
            Value = null;
            await ValueChanged.InvokeAsync(null);
            StateHasChanged();
            await Task.Delay(1);
        }


        /// <summary>
        /// Text that long.TryParse rejects, such as "", "12a" or a number beyond the range of long,
        /// sets Value to null and reports null through Clear; "42" sets 42 and reports 42.
        /// </summary>
        private async Task OnInput(ChangeEventArgs args)
        {
            if (long.TryParse(args.Value as string, out var s))
            {
                Value = s;
                await ValueChanged.InvokeAsync(s);
            }
            else
            {
                Value = null;
                await Clear();
            }
        }

        private async Task OnValueChanged()
        {
            // Reports the parsed value again before the change callbacks, so the parent already
            // holds it when they run.
            await ValueChanged.InvokeAsync(Value);
            OnChange?.Invoke();
            if (OnChangeAsync != null) await OnChangeAsync();
        }

    }
}
