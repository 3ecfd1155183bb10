/*
 * Lets the user pick a month and a year from two SelectInput drop-downs and exposes the pick as a
 * DateTime fixed to the first day of that month. The two private int fields hold the state. Each
 * drop-down writes one of them through its ValueChanged handler, which rebuilds Value, and its
 * OnChangeAsync reports Value to the parent. A style block for the container and selects is
 * emitted with the markup on every render.
 */
using Com.Evrivo.Lib.DateTimeUtils.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;

namespace com.evrivo.lib.BlazorComponents.Components.Inputs
{
    public class MonthInput : ComponentBase
    {
        [Parameter]
        public bool Disabled { get; set; }
        /// <summary>
        /// Until a Value parameter arrives, the picker starts at the current UTC year and month.
        /// </summary>
        private int _year = DateTime.UtcNow.Year;
        private int _month = DateTime.UtcNow.Month;
        private int year
        {
            get => _year;
            set
            {
                _year = value;
                SetValue();
            }
        }
        private int month
        {
            get => _month;
            set
            {
                _month = value;
                SetValue();
            }
        }
        private void SetValue()
        {
            Value = new DateTime(_year, _month, 1);
        }
        /// <summary>
        /// Rebuilt on every read, so each render creates twelve items with values 1 to 12 and
        /// labels from GetNameMonth.
        /// </summary>
        List<SelectInput<int>.SelectInputItem> months
        {
            get
            {
                List<SelectInput<int>.SelectInputItem> items = new List<SelectInput<int>.SelectInputItem>();
                for (int i = 1; i <= 12; i++)
                {
                    items.Add(new SelectInput<int>.SelectInputItem()
                    {
                        Value = i,
                        Affichage = i.GetNameMonth()
                    });
                }

                return items;
            }
        }

        List<SelectInput<int>.SelectInputItem> years
        {
            get
            {
                List<SelectInput<int>.SelectInputItem> items = new List<SelectInput<int>.SelectInputItem>();

                // Runs from 1900 through ten years past the current UTC year, which gives the
                // current year minus 1889 items; a Value whose year lies outside this span has no
                // matching entry.
                for (int i = 1900; i <= DateTime.UtcNow.Year + 10; i++)
                {
                    items.Add(new SelectInput<int>.SelectInputItem()
                    {
                        Value = i,
                        Affichage = i.ToString()
                    });
                }
                return items;
            }
        }

        /// <summary>
        /// The result is always day 1 at midnight, and the day and time of any assigned DateTime
        /// are dropped: day 17 at 15:30 of a month reads back as day 1 of that month at 00:00.
        /// </summary>
        [Parameter]
        public DateTime Value
        {
            get => new DateTime(year, month, 1);
            set
            {
                // Writes the backing fields rather than year and month, because those setters call
                // SetValue, which assigns Value again and would recurse without end.
                _year = value.Year;
                _month = value.Month;
            }
        }


        [Parameter]
        public EventCallback<DateTime> ValueChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // When Disabled is set, the container takes the grey class defined below, and both
            // selects also receive Disabled.
            builder.AddAttribute(1, "class", " " + (Disabled ? "containerdisabled_monthInput" : "container_monthInput"));

            // Sequence numbers stay unique within this builder so Blazor's diff can match each
            // attribute across renders.
            builder.OpenComponent<SelectInput<int>>(2);
            builder.AddAttribute(3, "Disabled", Disabled);
            builder.AddAttribute(4, "SelectClass", "select_monthInput");
            builder.AddAttribute(5, "Datas", months);
            // Reports the composed Value, which includes the month written by the ValueChanged
            // handler below.
            builder.AddAttribute(6, "OnChangeAsync", new SelectInput<int>.OnChangeMethodAsync(() => ValueChanged.InvokeAsync(Value)));
            builder.AddAttribute(7, "Value", month);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<int>(this, newMonth => { month = newMonth; }));
            builder.CloseComponent();

            builder.OpenComponent<SelectInput<int>>(10);
            builder.AddAttribute(11, "Disabled", Disabled);
            builder.AddAttribute(12, "SelectClass", "select_monthInput");
            builder.AddAttribute(13, "Datas", years);
            builder.AddAttribute(14, "OnChangeAsync", new SelectInput<int>.OnChangeMethodAsync(() => ValueChanged.InvokeAsync(Value)));
            builder.AddAttribute(15, "Value", year);
            builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<int>(this, newYear => { year = newYear; }));
            builder.CloseComponent();

            builder.CloseElement();

            // The block is added after the container on every render, once for each instance on
            // the page.
            builder.AddMarkupContent(18,
                "<style>\n" +
                "    .select_monthInput{\n" +
                "        border: 0px solid transparent;\n" +
                "        border-radius: 10px;\n" +
                "        text-align: center;\n" +
                "        background-color:transparent;\n" +
                "    }\n\n" +
                "    .select_monthInput:focus-visible{\n" +
                "        outline: -webkit-focus-ring-color auto 0px;\n" +
                "    }\n\n" +
                "    .container_monthInput{\n" +
                "        display: flex;\n" +
                "        flex-direction: row;\n" +
                "        border: 1px solid black;\n" +
                "        border-radius: 10px;\n" +
                "        max-width: 11rem;\n" +
                "        color: black;\n" +
                "        background-color:white;\n" +
                "    }\n\n" +
                "    .containerdisabled_monthInput {\n" +
                "        display: flex;\n" +
                "        flex-direction: row;\n" +
                "        border: 1px solid rgba(118, 118, 118, 0.3);\n" +
                "        border-radius: 10px;\n" +
                "        max-width: 11rem;\n" +
                "        color: rgba(118, 118, 118, 0.3);\n" +
                "        background-color: rgb(170, 170, 170);\n" +
                "    }\n\n" +
                "</style>");
        }
    }
}
