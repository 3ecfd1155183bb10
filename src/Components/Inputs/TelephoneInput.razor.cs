/*
 * Edits a phone number as free text and formats it when the browser commits the edit. Keystrokes
 * store the raw text and notify the parent at once. On commit, OnValueChanged runs
 * PhoneNumberFormatter and reports the formatted text and the change callbacks; if the formatter
 * throws InvalidPhoneNumberFormatException, only the exception callbacks run. The same check runs
 * once at initialization.
 */
using com.evrivo.lib.NetStandard.PhoneUtils;
using com.evrivo.lib.NetStandard.PhoneUtils.Exceptions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.Inputs
{
    public class TelephoneInput : ComponentBase
    {

        [Parameter]
        public string Class { get; set; }
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public string Value { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public string Placeholder { get; set; }
        [Parameter]
        public bool ReadOnly { get; set; }

        [Parameter]
        public OnChangeMethod OnChange { get; set; }
        public delegate void OnChangeMethod();
        [Parameter]
        public OnChangeMethodAsync OnChangeAsync { get; set; }
        public delegate Task OnChangeMethodAsync();
        [Parameter]
        public OnInputMethod OnInput { get; set; }
        public delegate void OnInputMethod();
        [Parameter]
        public OnInputMethodAsync OnInputAsync { get; set; }
        public delegate Task OnInputMethodAsync();
        [Parameter]
        public OnExceptionMethod OnException { get; set; }
        public delegate void OnExceptionMethod(InvalidPhoneNumberFormatException exception);
        [Parameter]
        public OnExceptionMethodAsync OnExceptionAsync { get; set; }
        public delegate Task OnExceptionMethodAsync(InvalidPhoneNumberFormatException exception);

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // An editable input appears only when both Disabled and ReadOnly are false; otherwise
            // the value is shown as plain text in a div and no events are wired.
            if (!Disabled && !ReadOnly)
            {
                builder.OpenElement(0, "input");
                builder.AddAttribute(1, "type", "text");
                builder.AddAttribute(2, "class", Class);
                builder.AddAttribute(3, "value", Value);
                builder.AddAttribute(4, "placeholder", Placeholder);
                builder.AddAttribute(5, "oninput", new Func<ChangeEventArgs, Task>(args => OnInputEvent(args)));
                builder.AddAttribute(6, "onchange", new Func<Task>(() => OnValueChanged()));
                builder.AddAttribute(7, "style", Style);
                builder.CloseElement();
                return;
            }

            // Sequence numbers continue from 8, so the two branches never share one.
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", Class + " disabled");
            builder.AddAttribute(10, "style", "padding-top:0.2rem; " + Style);
            builder.AddContent(11, Value);
            builder.CloseElement();
        }

        public async Task Clear()
        {
            // Clearing yields an empty string, not null, and fires no OnChange callbacks.
            Value = string.Empty;
            await ValueChanged.InvokeAsync(Value);
            StateHasChanged();
        }

        private async Task OnInputEvent(ChangeEventArgs args)
        {
            // The text is stored unformatted; formatting waits for OnValueChanged.
            Value = (string)args.Value;
            await ValueChanged.InvokeAsync(Value);
            OnInput?.Invoke();
            if (OnInputAsync != null) await OnInputAsync();
        }

        private async Task OnValueChanged()
        {
            // Null or empty text skips formatting and is reported as it is.
            if (!string.IsNullOrEmpty(Value))
            {
                try
                {
                    Value = PhoneNumberFormatter.FormatePhoneNumber(Value);
                }
                catch (InvalidPhoneNumberFormatException e)
                {
                    OnException?.Invoke(e);
                    if (OnExceptionAsync != null) await OnExceptionAsync(e);
                    return;
                }
            }
            await ValueChanged.InvokeAsync(Value);
            OnChange?.Invoke();
            if (OnChangeAsync != null) await OnChangeAsync();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Formats an initial Value passed by the parent and reports it back, so an invalid
            // initial number reaches the exception callbacks during first load.
            await OnValueChanged();
        }
    }
}
