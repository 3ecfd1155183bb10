/*
 * Renders a clickable div showing Text that calls OnClick and then OnClickAsync when clicked,
 * unless Disabled is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.Inputs
{
    public class TextButtonInput : ComponentBase
    {
        [Parameter]
        public string Text { get; set; }
        [Parameter]
        public string Class { get; set; }
        [Parameter]
        public string DisabledClass { get; set; }
        [Parameter]
        public string Style { get; set; }

        [Parameter]
        public OnClickMethod OnClick { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        public delegate void OnClickMethod();
        [Parameter]
        public OnClickMethodAsync OnClickAsync { get; set; }
        public delegate Task OnClickMethodAsync();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Disabled picks DisabledClass in place of Class, and "text-button" is always kept.
            builder.AddAttribute(1, "class", "text-button " + (Disabled ? DisabledClass : Class));
            // fit-content keeps the div as wide as its text; Style is appended after it, so it can
            // override this.
            builder.AddAttribute(2, "style", "width: fit-content; " + Style);
            builder.AddAttribute(3, "onclick", new Func<Task>(() => Click()));
            builder.AddContent(4, Text);
            builder.CloseElement();
        }

        private async Task Click()
        {
            // The click handler stays attached while disabled, so this check is what blocks both
            // callbacks.
            if (Disabled) return; 
            OnClick?.Invoke();
            if (OnClickAsync != null)
                await OnClickAsync();
        }
    }
}
