/*
 * bunit tests for the input components and InputContainer. Each test renders a component with
 * callbacks that record into locals or into the shared _calls list. It then raises input, change
 * or click events and checks the reported values, the order of the callbacks and the markup. Clear
 * is run on the renderer through InvokeAsync. Parsing inputs report null for text they cannot
 * read, DoubleInput is checked under a comma culture, and SelectInput reads its option values as
 * JSON.
 */
using System.Globalization;
using com.evrivo.lib.BlazorComponents.Components.Inputs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace com.evrivo.lib.BlazorComponents.Tests;

public class InputsTests : BunitContext
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this list starts empty in every test.
    /// </summary>
    private readonly List<string> _calls = new();

    [Fact]
    public async Task AreaInputReportsTheTextAndRunsItsCallbacks()
    {
        string? value = null;
        var cut = Render<AreaInput>(ps => ps
            .Add(p => p.ValueChanged, v => { value = v; })
            .Add(p => p.OnInput, () => _calls.Add("input"))
            .Add(p => p.OnInputAsync, () => { _calls.Add("inputAsync"); return Task.CompletedTask; })
            .Add(p => p.OnChange, () => _calls.Add("change"))
            .Add(p => p.OnChangeAsync, () => { _calls.Add("changeAsync"); return Task.CompletedTask; }));

        cut.Find("textarea").Input("abc");
        // The input event alone reports the text through ValueChanged, before any change event.
        Assert.Equal("abc", value);
        cut.Find("textarea").Change("abc");
        // Each event runs its sync callback before its async one, and the input callbacks come
        // before the change callbacks.
        Assert.Equal(["input", "inputAsync", "change", "changeAsync"], _calls);

        // Clear runs through InvokeAsync so it executes on the renderer's dispatcher; it reports
        // an empty string, not null.
        await cut.InvokeAsync(cut.Instance.Clear);
        Assert.Equal("", value);
    }

    [Fact]
    public void AreaInputShowsADivWhenReadOnly()
    {
        var cut = Render<AreaInput>(ps => ps.Add(p => p.Value, "abc").Add(p => p.ReadOnly, true));

        // With ReadOnly, the textarea is replaced by a div.disabled holding the value.
        Assert.Empty(cut.FindAll("textarea"));
        Assert.Equal("abc", cut.Find("div.disabled").TextContent);
    }

    [Fact]
    public async Task CheckBoxInputReportsTheTickAndClearUnticks()
    {
        bool? value = null;
        var cut = Render<CheckBoxInput>(ps => ps
            .Add(p => p.ValueChanged, v => { value = v; })
            .Add(p => p.OnChange, () => _calls.Add("change"))
            .Add(p => p.OnChangeAsync, () => { _calls.Add("changeAsync"); return Task.CompletedTask; }));

        cut.Find("input").Change(true);
        Assert.True(value);
        // The change event reports the tick and then runs OnChange followed by OnChangeAsync.
        Assert.Equal(["change", "changeAsync"], _calls);

        await cut.InvokeAsync(cut.Instance.Clear);
        Assert.False(value);
        // After Clear reports false, the re-rendered checkbox carries no checked attribute.
        Assert.False(cut.Find("input").HasAttribute("checked"));
    }

    [Fact]
    public async Task DoubleInputParsesTheTextAndClearsWhatDoesNotParse()
    {
        var values = new List<double?>();
        var cut = Render<DoubleInput>(ps => ps
            .Add(p => p.ValueChanged, v => { values.Add(v); })
            .Add(p => p.OnInput, () => _calls.Add("input"))
            .Add(p => p.OnChange, () => _calls.Add("change")));

        cut.Find("input").Input("42");
        cut.Find("input").Input("x");
        cut.Find("input").Change("x");
        // "42" reports 42, while "x" reports null on input and again on change, giving [42, null,
        // null].
        Assert.Equal([42, null, null], values);
        // OnInput runs on every input event even when the text does not parse; OnChange runs once.
        Assert.Equal(["input", "input", "change"], _calls);

        cut.Find("input").Input("7");
        await cut.InvokeAsync(cut.Instance.Clear);
        // The input of 7 is followed by Clear, so the last value reported is null.
        Assert.Null(values[^1]);
    }

    [Fact]
    public void DoubleInputReadsTheNumberFieldsDotInACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // The culture is changed for the current thread and restored in finally so later tests are
        // not affected.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            double? value = null;
            var cut = Render<DoubleInput>(ps => ps.Add(p => p.ValueChanged, v => { value = v; }));

            // fr-FR uses a comma as the decimal separator, yet "1.5" is read as 1.5, so the text
            // is parsed with a dot.
            cut.Find("input").Input("1.5");
            Assert.Equal(1.5, value);
            cut.Render(ps => ps.Add(p => p.Value, value));
            // When the value is written back into the field it is formatted with a dot, "1.5", not
            // "1,5".
            Assert.Equal("1.5", cut.Find("input").GetAttribute("value"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public async Task LongInputParsesTheTextAndClearsWhatDoesNotParse()
    {
        var values = new List<long?>();
        var cut = Render<LongInput>(ps => ps
            .Add(p => p.ValueChanged, v => { values.Add(v); })
            .Add(p => p.OnChange, () => _calls.Add("change"))
            .Add(p => p.OnChangeAsync, () => { _calls.Add("changeAsync"); return Task.CompletedTask; }));

        cut.Find("input").Input("42");
        cut.Find("input").Change("42");
        cut.Find("input").Input("12a");
        // Input of "42" and change of "42" each report 42, and "12a" reports null, giving [42, 42,
        // null].
        Assert.Equal([42, 42, null], values);
        // The change callbacks run only on the change event, not on input.
        Assert.Equal(["change", "changeAsync"], _calls);

        cut.Find("input").Input("7");
        await cut.InvokeAsync(cut.Instance.Clear);
        Assert.Null(values[^1]);
    }

    [Fact]
    public void MonthInputReportsTheFirstDayOfThePickedMonthAndYear()
    {
        DateTime? value = null;
        var cut = Render<MonthInput>(ps => ps
            .Add(p => p.Value, new DateTime(2024, 3, 15, 10, 30, 0))
            .Add(p => p.ValueChanged, v => { value = v; }));
        var selects = cut.FindAll("select");
        // The month select preselects 3 from the given date and lists 12 months.
        Assert.Equal("3", selects[0].QuerySelector("option[selected]")!.GetAttribute("value"));
        Assert.Equal(12, selects[0].QuerySelectorAll("option").Length);

        cut.FindAll("select")[0].Change("5");
        // Picking month 5 keeps the year and reports the first day at midnight, 2024-05-01,
        // dropping the day 15 and the time.
        Assert.Equal(new DateTime(2024, 5, 1), value);
        cut.FindAll("select")[1].Change("2023");
        // Picking 2023 keeps the month chosen before, 5, which gives 2023-05-01.
        Assert.Equal(new DateTime(2023, 5, 1), value);
    }

    /// <summary>
    /// These items are shared by the SelectInput tests and are only read by them.
    /// </summary>
    private static readonly List<SelectInput<string>.SelectInputItem> Items =
    [
        new() { Value = "a", Affichage = "A" },
        new() { Value = "b", Affichage = "B" },
        new() { Value = "c", Affichage = "C" }
    ];

    [Fact]
    public void SelectInputReportsTheChosenItemThenRunsItsCallbacks()
    {
        var cut = Render<SelectInput<string>>(ps => ps
            .Add(p => p.Datas, Items)
            .Add(p => p.Value, "a")
            .Add(p => p.ValueChanged, v => { _calls.Add("value " + v); })
            .Add(p => p.OnChange, () => _calls.Add("change"))
            .Add(p => p.OnChangeAsync, () => { _calls.Add("changeAsync"); return Task.CompletedTask; }));
        // The option matching the initial Value "a" is the selected one.
        Assert.Equal("A", cut.Find("option[selected]").TextContent);

        // The change value is JSON text: "\"b\"" is read back as the string b.
        cut.Find("select").Change("\"b\"");

        // ValueChanged runs before OnChange, which runs before OnChangeAsync.
        Assert.Equal(["value b", "change", "changeAsync"], _calls);
        // B is shown as selected although the test never passes a new Value, so the component
        // keeps the chosen value itself.
        Assert.Equal("B", cut.Find("option[selected]").TextContent);
    }

    [Fact]
    public async Task SelectInputAndTextButtonInputFinishTheirAsyncCallbacks()
    {
        var select = Render<SelectInput<string>>(ps => ps
            .Add(p => p.Datas, Items)
            .Add(p => p.OnChangeAsync, async () => { await Task.Delay(50); _calls.Add("changeAsync"); }));
        var button = Render<TextButtonInput>(ps => ps
            .Add(p => p.OnClickAsync, async () => { await Task.Delay(50); _calls.Add("clickAsync"); }));

        // Awaiting ChangeAsync and ClickAsync finishes both 50 ms delays before the assert. Both
        // entries are therefore present, so the components await their async callbacks.
        await select.Find("select").ChangeAsync(new ChangeEventArgs { Value = "\"b\"" });
        await button.Find("div").ClickAsync(new MouseEventArgs());

        Assert.Equal(["changeAsync", "clickAsync"], _calls);
    }

    [Fact]
    public void SelectInputWhenDisabledHasNoChangeHandler()
    {
        var cut = Render<SelectInput<string>>(ps => ps.Add(p => p.Datas, Items).Add(p => p.Disabled, true));

        Assert.True(cut.Find("select").HasAttribute("disabled"));
        // bunit throws MissingEventHandlerException when the element has no onchange handler
        // bound, which is the case when Disabled is set.
        Assert.Throws<MissingEventHandlerException>(() => cut.Find("select").Change("\"b\""));
    }

    [Fact]
    public void TelephoneInputFormatsAValidNumber()
    {
        string? value = null;
        var cut = Render<TelephoneInput>(ps => ps
            .Add(p => p.Value, "0612345678")
            .Add(p => p.ValueChanged, v => { value = v; }));
        // The initial Value is reported in national format on the first render, before any event.
        Assert.Equal("06 12 34 56 78", value);

        cut.Find("input").Input("+33698765432");
        cut.Find("input").Change("");
        // The change argument is empty, yet the number typed earlier is reported, and a +33 number
        // comes out in national format.
        Assert.Equal("06 98 76 54 32", value);
    }

    [Fact]
    public async Task TelephoneInputRunsOnlyTheExceptionCallbacksForAnInvalidNumber()
    {
        string? value = null;
        var cut = Render<TelephoneInput>(ps => ps
            .Add(p => p.ValueChanged, v => { value = v; })
            .Add(p => p.OnChange, () => _calls.Add("change"))
            .Add(p => p.OnException, e => _calls.Add("exception"))
            .Add(p => p.OnExceptionAsync, e => { _calls.Add("exceptionAsync"); return Task.CompletedTask; }));
        // Anything recorded during the first render is discarded, so only the calls caused by the
        // events below are checked.
        _calls.Clear();

        cut.Find("input").Input("12");
        cut.Find("input").Change("");
        // For "12" only the exception callbacks run; OnChange does not.
        Assert.Equal(["exception", "exceptionAsync"], _calls);
        // The invalid text is reported unchanged.
        Assert.Equal("12", value);

        await cut.InvokeAsync(cut.Instance.Clear);
        Assert.Equal("", value);
    }

    [Theory]
    [InlineData(false, new[] { "click", "clickAsync" })]
    [InlineData(true, new string[0])]
    public void TextButtonInputRunsItsCallbacksUnlessDisabled(bool disabled, string[] expected)
    {
        var cut = Render<TextButtonInput>(ps => ps
            .Add(p => p.Text, "Valider")
            .Add(p => p.Disabled, disabled)
            .Add(p => p.OnClick, () => _calls.Add("click"))
            .Add(p => p.OnClickAsync, () => { _calls.Add("clickAsync"); return Task.CompletedTask; }));

        cut.Find("div").Click();

        Assert.Equal(expected, _calls);
    }

    [Fact]
    public async Task TextInputReportsTheTextAndOffersItsDataList()
    {
        string? value = null;
        var cut = Render<TextInput>(ps => ps
            .Add(p => p.DataList, ["Paris", "Lyon"])
            .Add(p => p.ValueChanged, v => { value = v; })
            .Add(p => p.OnInput, () => _calls.Add("input"))
            .Add(p => p.OnInputAsync, () => { _calls.Add("inputAsync"); return Task.CompletedTask; })
            .Add(p => p.OnChange, () => _calls.Add("change"))
            .Add(p => p.OnChangeAsync, () => { _calls.Add("changeAsync"); return Task.CompletedTask; }));
        var list = cut.Find("datalist");
        Assert.Equal(list.Id, cut.Find("input").GetAttribute("list"));
        // The input's list attribute points to the datalist's id, and the options keep the order
        // of DataList.
        Assert.Equal(["Paris", "Lyon"], list.QuerySelectorAll("option").Select(o => o.GetAttribute("value")));

        cut.Find("input").Input("Pa");
        Assert.Equal("Pa", value);
        cut.Find("input").Change("Pa");
        // Same order as the area input: the input callbacks, sync before async, then the change
        // callbacks.
        Assert.Equal(["input", "inputAsync", "change", "changeAsync"], _calls);

        await cut.InvokeAsync(cut.Instance.Clear);
        Assert.Equal("", value);
    }

    [Fact]
    public void InputContainerLabelsItsContentAndMarksItObligatoire()
    {
        var cut = Render<InputContainer>(ps => ps
            .Add(p => p.Name, "Email")
            .Add(p => p.Obligatoire, true)
            .Add(p => p.ChildContent, (RenderFragment)(b => b.AddMarkupContent(0, "<input id=\"email\" />"))));

        // Obligatoire adds " *" after the name in the label.
        Assert.Equal("Email *", cut.Find("label.InputContainer_name").TextContent);
        // The child content is placed directly inside the .InputContainer_content element.
        Assert.NotNull(cut.Find(".InputContainer_content > input#email"));
    }
}
