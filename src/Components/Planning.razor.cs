/*
 * Renders a scrollable planning grid as a Blazor component: each time parameters are set, it
 * slices the DateDebut to DateFin range into fixed-length slots, builds one row per input object
 * by reading its properties through reflection, and counts slots per calendar month for the month
 * header. BuildRenderTree then emits a table with a month header row, a per-slot header row, one
 * body row per item and a trailing style block whose column widths come from SizeColumns. Slots
 * are shaded for today, weekends and the dates that CheckIfIsJourFeriee rejects. Clicking a row
 * title or a filled cell passes the row name to EditTaskMethod. The three generation steps must
 * run in order, because rows copy the base slots and the month counts read them.
 */
using Com.Evrivo.Lib.DateTimeUtils.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace com.evrivo.lib.BlazorComponents.Components;

public class Planning : ComponentBase
{
    /// <summary>
    /// Slot template for the whole range, one entry per Unite step; rebuilt by GenerateCasePlanning
    /// and copied into every row, with its own element lists left empty.
    /// </summary>
    private List<CasePlanning> _baseCasePlanning = new();
    /// <summary>
    /// One entry per Datas item, each holding its own slot copies with an element in every slot the
    /// item covers.
    /// </summary>
    private List<RowPlanning> _rowPlanning = new();
    /// <summary>
    /// Number of slot columns per calendar month, in order, used as colspan values by
    /// BuildMonthsHeader.
    /// </summary>
    private List<int> _daysInMonth = new();


    /// <summary>
    /// Range start; the first slot starts exactly here, and month labels are computed by adding
    /// months to it.
    /// </summary>
    [Parameter] public DateTime DateDebut { get; set; }
    [Parameter] public DateTime DateFin { get; set; }
    /// <summary>
    /// Slot length; any value outside the three enum members makes GenerateCasePlanning throw.
    /// </summary>
    [Parameter] public UnitePlanning Unite { get; set; }
    [Parameter] public string? ElementText { get; set; }

    /// <summary>
    /// Items are read by reflection: each must expose the properties named by NamePropriete,
    /// DateDebutPropriete and DateFinPropriete, plus one called Color whose text goes into a CSS
    /// background-color. A missing property or a non-DateTime date value throws while rows are
    /// built.
    /// </summary>
    [Parameter] public IEnumerable<object> Datas { get; set; }

    /// <summary>
    /// Tooltip texts matched to Datas items by position; items past the end of this list get a null
    /// tooltip.
    /// </summary>
    [Parameter] public List<string> Bulles { get; set; }

    /// <summary>
    /// Called with the row name on clicks; EditTask and every click callback invoke it directly, so
    /// it must be set before any click.
    /// </summary>
    [Parameter] public EditTaskMethodHandler EditTaskMethod { get; set; }

    [Parameter] public string? DateDebutPropriete { get; set; }
    [Parameter] public string? DateFinPropriete { get; set; }
    [Parameter] public string? NamePropriete { get; set; }


    /// <summary>
    /// CSS width value spliced verbatim into four header cell classes by BuildStyle.
    /// </summary>
    [Parameter] public string? SizeColumns { get; set; }

    public async Task EditTask(string name)
    {
        await EditTaskMethod.Invoke(name);
    }

    /// <summary>
    /// Sequence numbers are fixed per source position so the renderer's diff can match frames
    /// between renders; a new element needs its own unused number, and loops reuse the same numbers
    /// on every pass.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", " max-height:100%; overflow:scroll; border:1px solid black; width:100%; text-overflow:clip");
        builder.OpenElement(2, "table");
        builder.AddAttribute(3, "class", "table table-bordered");

        BuildMonthsHeader(builder);
        builder.AddMarkupContent(15, "\n        ");
        BuildDaysHeader(builder);
        builder.AddMarkupContent(47, "\n        ");
        BuildBody(builder);

        builder.CloseElement();
        builder.CloseElement();

        BuildStyle(builder);
    }

    private void BuildMonthsHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "thead");
        builder.AddAttribute(5, "class", "planning-header-months");
        builder.OpenElement(6, "tr");
        builder.AddMarkupContent(7, "<th class=\"planning-header-title\" style=\"background-color:white\"></th>");

        // One cell per month whose colspan is that month's slot count, so the label spans exactly
        // the slot columns beneath it; the label is DateDebut plus monthIndex months, matching one
        // count per consecutive month.
        for (int monthIndex = 0; monthIndex < _daysInMonth.Count(); monthIndex++)
        {
            builder.OpenElement(8, "th");
            builder.AddAttribute(9, "colspan", _daysInMonth.ElementAt(monthIndex));
            builder.AddAttribute(10, "id", "header");
            builder.AddAttribute(11, "class", "text-center");
            builder.AddAttribute(12, "style", "font-size: small");
            builder.AddContent(13, DateDebut.AddMonths(monthIndex).ToString("MMMM").ToUpperInvariant());
            builder.CloseElement();
        }

        builder.AddMarkupContent(14, "<th class=\"planning-header-title\"></th>");
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildDaysHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "thead");
        builder.AddAttribute(17, "class", "planning-header");
        builder.OpenElement(18, "tr");
        builder.OpenElement(19, "th");
        builder.AddAttribute(20, "class", "planning-header-title");
        builder.AddAttribute(21, "style", "background-color:white");
        builder.AddContent(22, ElementText);
        builder.CloseElement();

        // The order of checks sets precedence: today wins, then any Monday, which gets the visible
        // class, then weekends and rejected dates in grey, and every other day shows its number in
        // the hidden class.
        foreach (var casePlanning in _baseCasePlanning)
        {
            DateTime day = casePlanning.DateDebut;

            if (IsToday(day))
            {
                builder.OpenElement(23, "th");
                builder.AddAttribute(24, "class", "planning-header-case");
                builder.AddAttribute(25, "style", "background-color: rgba(255,220,40,.2);");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "planning-header-case-now");
                builder.AddContent(28, day.ToString("dd"));
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (day.DayOfWeek == DayOfWeek.Monday)
            {
                builder.OpenElement(29, "th");
                builder.AddAttribute(30, "class", "planning-header-case");
                // On a Monday the grey background is added only when CheckIfIsJourFeriee returns
                // false, so such a Monday is shaded while keeping the visible class.
                builder.AddAttribute(31, "style", !CheckIfIsJourFeriee(day) ? "background-color : #8c8c8f;" : "");
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "planning-header-case-visible");
                builder.AddContent(34, day.ToString("dd"));
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (IsNonWorkingDay(day))
            {
                builder.OpenElement(35, "th");
                builder.AddAttribute(36, "class", "planning-header-case");
                builder.AddAttribute(37, "style", "background-color: #8c8c8f;");
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "planning-header-case-end");
                builder.AddContent(40, day.ToString("dd"));
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(41, "th");
                builder.AddAttribute(42, "class", "planning-header-case");
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "planning-header-case-hidden");
                builder.AddContent(45, day.ToString("dd"));
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // Extra cell closes the row, matching the empty last cell of each body row.
        builder.AddMarkupContent(46, "<th class=\"planning-header-case-hidden\"></th>");
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(48, "tbody");
        builder.AddAttribute(49, "class", "planning-body");

        foreach (var rowPlanning in _rowPlanning)
        {
            // Items starting after the range end get no row, while items ending before DateDebut
            // still get a row of empty cells.
            if (rowPlanning.DateDebut > DateFin)
                continue;

            builder.OpenElement(50, "tr");
            builder.AddAttribute(51, "class", "planning-body-row");
            builder.OpenElement(52, "td");
            builder.AddAttribute(53, "class", "planning-body-row-title");
            builder.AddAttribute(54, "style", "background-color:white; cursor:pointer;");
            builder.AddAttribute(55, "title", rowPlanning.Name);
            builder.AddAttribute(56, "onclick", EditTaskCallback(rowPlanning.Name));
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "body-row-title");
            builder.AddAttribute(59, "style", "width: 300px; text-overflow:clip; overflow:hidden");
            builder.AddContent(60, rowPlanning.Name);
            builder.CloseElement();
            builder.CloseElement();

            foreach (var casePlanning in rowPlanning.CasePlannings)
            {
                DateTime day = casePlanning.DateDebut;

                // Unlike the header, non-working days are tested before today, so today falling on
                // a weekend or rejected date renders as a plain grey cell and drops its elements.
                if (IsNonWorkingDay(day))
                {
                    builder.AddMarkupContent(61, "<td style=\"background-color: #8c8c8f;\"></td>");
                }
                else if (IsToday(day))
                {
                    builder.OpenElement(62, "td");
                    builder.AddAttribute(63, "class", "planning-body-row-case");
                    builder.AddAttribute(64, "style", "background-color: rgba(255,220,40,.2);");
                    // GenerateRowPlanning adds at most one element per slot, so a covered slot
                    // shows a single bar in the row colour carrying the row tooltip.
                    foreach (var elementPlanning in casePlanning.ElementPlannings)
                    {
                        builder.OpenElement(65, "div");
                        builder.AddAttribute(66, "class", "planning-body-element");
                        builder.AddAttribute(67, "title", rowPlanning.Bulles);
                        builder.AddAttribute(68, "style", "background-color:" + rowPlanning.Color);
                        builder.AddAttribute(69, "onclick", EditTaskCallback(rowPlanning.Name));
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(70, "td");
                    builder.AddAttribute(71, "class", "planning-body-row-case");
                    foreach (var elementPlanning in casePlanning.ElementPlannings)
                    {
                        builder.OpenElement(72, "div");
                        builder.AddAttribute(73, "class", "planning-body-element");
                        builder.AddAttribute(74, "title", rowPlanning.Bulles);
                        builder.AddAttribute(75, "style", "background-color:" + rowPlanning.Color);
                        builder.AddAttribute(76, "onclick", EditTaskCallback(rowPlanning.Name));
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
            }

            builder.AddMarkupContent(77, "<td></td>");
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void BuildStyle(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(78, "\n");
        builder.OpenElement(79, "style");
        // The stylesheet is split into pieces so SizeColumns can be inserted into the width of the
        // hidden, now, visible and end header cell classes.
        builder.AddMarkupContent(80, "\n\n    .planning-header-case-hidden{\n        color: grey;\n        font-size:smaller;\n        background-color: white;\n        width:");
        builder.AddContent(81, SizeColumns);
        builder.AddMarkupContent(82, ";\n        text-align:center;\n    }\n\n    .planning-header-case-now{\n        color: grey;\n        width:");
        builder.AddContent(83, SizeColumns);
        builder.AddMarkupContent(84, ";\n        text-align:center;\n    }\n\n    .planning-header-case-visible{\n        width:");
        builder.AddContent(85, SizeColumns);
        builder.AddMarkupContent(86, ";\n        text-align:center;\n    }\n\n    .planning-header-title{\n        position: sticky;\n        left:0;\n    }\n\n    .planning-header-case-end{\n        width:");
        builder.AddContent(87, SizeColumns);
        builder.AddMarkupContent(88, ";\n        text-align:center;\n        color:white;\n        font-size:smaller;\n    }\n\n    .planning-body-row-title{\n        position:sticky;\n        left:0;\n    }\n    \n    .body-row-title{\n        height : 22px;\n    }\n\n    .planning-header{\n        position:sticky;\n        top:35px;\n        border-bottom: 1px solid black; \n        z-index:1;\n        background-color: white;\n    }\n\n    .planning-header-months{\n        position:sticky;\n        top:0;\n        border-bottom: 1px solid black; \n        z-index:1;\n        background-color: white;\n    }\n\n    .planning-body-row-case {\n        padding-left:0!important;\n        padding-right:0!important;\n        z-index:0;\n    }\n    \n    .planning-body-element{\n        \n        height:1em;\n        cursor:pointer;\n    }\n    \n    .planning-body-element-past{\n        height:1em;\n        cursor:pointer;\n    }\n\n");
        builder.CloseElement();
        builder.AddMarkupContent(89, "\n\n\n<style></style>");
    }

    private static bool IsToday(DateTime day)
    {
        // Compares against the local clock at render time, so the highlight moves only when the
        // component renders again.
        return day.Date == DateTime.Now.Date;
    }

    private bool IsNonWorkingDay(DateTime day)
    {
        // CheckIfIsJourFeriee returns true for ordinary days, so its negation is what marks its
        // rejected dates as non-working.
        return day.DayOfWeek == DayOfWeek.Saturday
               || day.DayOfWeek == DayOfWeek.Sunday
               || !CheckIfIsJourFeriee(day);
    }

    private EventCallback<MouseEventArgs> EditTaskCallback(string name)
    {
        // Passing this as the receiver makes the component re-render after the handler completes;
        // each callback captures its own row name.
        return EventCallback.Factory.Create<MouseEventArgs>(this, async () => await EditTaskMethod.Invoke(name));
    }

    protected override void OnParametersSet()
    {
        // GenerateRowPlanning copies _baseCasePlanning and DaysInMonth counts its slots, so both
        // must follow GenerateCasePlanning.
        GenerateCasePlanning();
        GenerateRowPlanning();
        DaysInMonth(DateDebut, DateFin);
        Console.WriteLine(_daysInMonth.Count());
    }

    private void GenerateCasePlanning()
    {
        _baseCasePlanning = new List<CasePlanning>();
        TimeSpan dureeCase;
        switch (Unite)
        {
            case UnitePlanning.Jour:
                dureeCase = new TimeSpan(1, 0, 0, 0);
                break;
            case UnitePlanning.Heure:
                dureeCase = new TimeSpan(0, 1, 0, 0);
                break;
            case UnitePlanning.Minute:
                dureeCase = new TimeSpan(0, 0, 1, 0);
                break;
            default:
                throw new Exception();
        }

        DateTime start = DateDebut;
        DateTime end = DateFin;
        // The last slot starts at or before DateFin but may end after it. For example, Jour from
        // day 1 00:00 to day 3 00:00 gives three slots starting on days 1, 2 and 3, while a
        // DateFin before DateDebut gives none.
        while (start <= DateFin)
        {
            end = start.Add(dureeCase);
            _baseCasePlanning.Add(new CasePlanning()
            {
                DateDebut = start,
                DateFin = end,
                ElementPlannings = new List<ElementPlanning>(),
            });

            start = end;
        }
    }

    private void GenerateRowPlanning()
    {
        _rowPlanning = new List<RowPlanning>();
        int i = 0;
        foreach (var data in Datas)
        {
            Type t = data.GetType();
            // GetProperty returns null for an unknown name, so GetValue then throws
            // NullReferenceException; a null property value also throws at ToString.
            var name = t.GetProperty(NamePropriete).GetValue(data).ToString();
            var color = t.GetProperty("Color").GetValue(data).ToString();
            DateTime dateDebut = (DateTime)t.GetProperty(DateDebutPropriete).GetValue(data);
            DateTime dateFin = (DateTime)t.GetProperty(DateFinPropriete).GetValue(data);
            // ElementAtOrDefault yields null once i reaches the end, and i stops increasing there,
            // so every later item gets no tooltip; with 2 entries and 4 items the tooltips are
            // entry 0, entry 1, null, null.
            var bulle = Bulles.ElementAtOrDefault(i);
            if (i < Bulles.Count())
            {
                i++;
            }

            RowPlanning rowPlanning = new()
            {
                Name = name,
                CasePlannings = new List<CasePlanning>(),
                DateDebut = dateDebut,
                DateFin = dateFin,
                Bulles = bulle,
                Color = color
            };

            // The copy constructor gives each copy a new empty element list, so marking one row
            // never touches the template or another row.
            rowPlanning.CasePlannings =
                _baseCasePlanning.Select(c => new CasePlanning(c)).ToList();

            DateTimeRange rowRange = new(dateDebut, dateFin);

            foreach (var casePlanning in rowPlanning.CasePlannings)
            {
                DateTimeRange currentRange = new(casePlanning.DateDebut, casePlanning.DateFin);

                // Only the slot start is tested against the item's range, so a slot that starts
                // before the item but overlaps it stays empty.
                if (rowRange.IsInRange(currentRange.Start))
                {
                    casePlanning.ElementPlannings.Add(new ElementPlanning()
                    {
                        Name = name
                    });
                }
            }

            _rowPlanning.Add(rowPlanning);
        }
    }

    private void DaysInMonth(DateTime dateDebut, DateTime dateFin)
    {
        _daysInMonth = new List<int>();

        DateTime inter = dateDebut;

        while (inter.Year <= dateFin.Year)
        {
            int month = inter.Year == dateFin.Year ? dateFin.Month : 12;

            while (inter.Month <= month)
            {
                int dayCount = 0;

                int actualMonth = inter.Month;

                // Adds the number of slots starting on each day rather than the number of days, so
                // with Heure a full day adds 24 and the month header stays aligned with the slot
                // columns; the walk stops after dateFin's date.
                while (inter.Month == actualMonth && inter.Date <= dateFin.Date)
                {
                    dayCount += _baseCasePlanning.Count(c => c.DateDebut.Date == inter.Date);
                    inter = inter.AddDays(1);
                }

                _daysInMonth.Add(dayCount);

                // Leaves the month loop once the walk enters a new month or passes dateFin, so one
                // count is appended per month visited.
                if (inter.Month > actualMonth || inter.Date > dateFin.Date)
                    break;
            }

            // Ends the year loop as soon as dateFin's date has been passed.
            if (inter.Date > dateFin.Date)
                break;
        }
    }

    public class RowPlanning
    {
        public string Name { get; set; }
        public List<object> meres;
        public List<object> filles;
        public List<CasePlanning> CasePlannings { get; set; }
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
        public string Bulles;
        public string Color { get; set; }
    }

    public class CasePlanning
    {
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
        public List<ElementPlanning> ElementPlannings { get; set; }

        public CasePlanning()
        {
        }

        /// <summary>
        /// Copies only the time bounds; the element list is new and empty.
        /// </summary>
        public CasePlanning(CasePlanning casePlanning)
        {
            DateDebut = casePlanning.DateDebut;
            DateFin = casePlanning.DateFin;
            ElementPlannings = new List<ElementPlanning>();
        }
    }

    public class ElementPlanning
    {
        public string Name { get; set; }
        public bool Past { get; set; }
    }

    public enum UnitePlanning
    {
        Jour,
        Heure,
        Minute
    }

    public delegate Task EditTaskMethodHandler(string name);


    /// <summary>
    /// Returns true for a date that is not a Sunday, not one of the eight fixed dates below and not
    /// any of the three dates derived from Easter, and false otherwise; Saturdays are not excluded
    /// here.
    /// </summary>
    public bool CheckIfIsJourFeriee(DateTime dtDate)
    {
        dtDate = dtDate.Date;
        bool proceed = true;
        List<DateTime> lstJF = new();
        lstJF.Add(new DateTime(dtDate.Year, 1, 1)); //jour de l'an
        lstJF.Add(new DateTime(dtDate.Year, 5, 1)); //fête du travail
        lstJF.Add(new DateTime(dtDate.Year, 5, 8)); //armistice 
        lstJF.Add(new DateTime(dtDate.Year, 7, 14)); //fête national
        lstJF.Add(new DateTime(dtDate.Year, 8, 15)); //assomption 
        lstJF.Add(new DateTime(dtDate.Year, 11, 1)); //toussaint
        lstJF.Add(new DateTime(dtDate.Year, 11, 11)); //armistice 2
        lstJF.Add(new DateTime(dtDate.Year, 12, 25)); //noël

        proceed = dtDate.DayOfWeek != DayOfWeek.Sunday && !lstJF.Contains(dtDate);

        if (proceed)
        {
            //calcul des fetes chretiennes catholique avec le jour de paques.
            int A = dtDate.Year % 19;
            int B = dtDate.Year / 100;
            int C = (B - (B / 4) - ((8 * B + 13) / 25) + 19 * A + 15) % 30;
            // D equals C except that it is reduced by one when C is 29, or when C is 28 and A
            // exceeds 10.
            int D = C - (C / 28) * (1 - (C / 28) * (29 / (C + 1)) * ((21 - A) / 11));
            int E = (dtDate.Year + (dtDate.Year / 4) + D + 2 - B + (B / 4)) % 7;
            int F = D - E;
            // F is the offset of Easter Sunday from the 28th of March; for example F of 3 gives
            // month 3 and day 31, while F of 10 gives month 3 plus 50/44, which is 4, and day 10
            // plus 28 minus 31, which is 7.
            int month = 3 + ((F + 40) / 44);
            int day = F + 28 - 31 * (month / 4);
            // The day after Easter Sunday, a Monday; the next two dates lie 38 and 49 days after
            // it, and the second of them is also a Monday.
            DateTime lundiPaques = new DateTime(dtDate.Year, month, day).AddDays(1);
            DateTime jeudiAscention = lundiPaques.AddDays(38);
            DateTime pentecote = lundiPaques.AddDays(49);
            // True only when dtDate matches none of the three derived dates, so ordinary dates
            // keep a true result.
            bool ascOuPentecote =
                DateTime.Compare(lundiPaques, dtDate) != 0 &&
                DateTime.Compare(jeudiAscention, dtDate) != 0 && DateTime.Compare(pentecote, dtDate) != 0;
            proceed = ascOuPentecote;
        }

        return proceed;
    }
}
