/*
 * bunit tests for Planning, the task grid. A shared render covers 1 March to 31 May 2024 by day,
 * with two tasks read through the property names Nom, Debut and Fin. The tests check the month
 * header colspans, the hour unit, which cells hold task elements, tooltips and colours, and the
 * greyed non-working days. They also check CheckIfIsJourFeriee on its own and that clicks and
 * EditTask reach EditTaskMethod with the task name.
 */
using com.evrivo.lib.BlazorComponents.Components;

namespace com.evrivo.lib.BlazorComponents.Tests;

public class PlanningTests : BunitContext
{
    private record Tache(string Nom, DateTime Debut, DateTime Fin, string Color);

    private readonly List<string> _edited = new();

    /// <summary>
    /// 1 March to 31 May 2024 is 31 + 30 + 31 = 92 day columns. Pose runs from 4 to 8 March and
    /// Peinture over the whole range.
    /// </summary>
    private IRenderedComponent<Planning> RenderSpring2024() => Render<Planning>(ps => ps
        .Add(p => p.DateDebut, new DateTime(2024, 3, 1))
        .Add(p => p.DateFin, new DateTime(2024, 5, 31))
        .Add(p => p.Unite, Planning.UnitePlanning.Jour)
        .Add(p => p.Datas, new object[]
        {
            new Tache("Pose", new DateTime(2024, 3, 4), new DateTime(2024, 3, 8), "red"),
            new Tache("Peinture", new DateTime(2024, 3, 1), new DateTime(2024, 5, 31), "blue")
        })
        .Add(p => p.NamePropriete, "Nom")
        .Add(p => p.DateDebutPropriete, "Debut")
        .Add(p => p.DateFinPropriete, "Fin")
        .Add(p => p.Bulles, ["bulle pose"])
        .Add(p => p.EditTaskMethod, name => { _edited.Add(name); return Task.CompletedTask; }));

    [Fact]
    public void HeaderHasOneCellPerMonthSpanningItsDays()
    {
        var cut = RenderSpring2024();

        var months = cut.FindAll("thead.planning-header-months th.text-center");
        // Each month header spans the number of days of that month inside the range.
        Assert.Equal(["31", "30", "31"], months.Select(th => th.GetAttribute("colspan")));
        Assert.Equal(92, cut.FindAll("thead.planning-header th.planning-header-case").Count);
    }

    [Fact]
    public void MonthHeaderSpansTheHoursOfEachMonth()
    {
        // By hour, 31 January 00:00 to 1 February 23:00 gives 24 + 24 = 48 columns, 24 for each
        // month.
        var cut = Render<Planning>(ps => ps
            .Add(p => p.DateDebut, new DateTime(2024, 1, 31))
            .Add(p => p.DateFin, new DateTime(2024, 2, 1, 23, 0, 0))
            .Add(p => p.Unite, Planning.UnitePlanning.Heure)
            .Add(p => p.Datas, Array.Empty<object>())
            .Add(p => p.Bulles, []));

        var months = cut.FindAll("thead.planning-header-months th.text-center");
        Assert.Equal(["24", "24"], months.Select(th => th.GetAttribute("colspan")));
        Assert.Equal(48, cut.FindAll("thead.planning-header th.planning-header-case").Count);
    }

    [Fact]
    public void TaskCellsLieWithinItsDates()
    {
        var cut = RenderSpring2024();

        // The first cell (the row title) and the last cell are skipped, which leaves one cell per
        // day.
        var cells = cut.FindAll("tr.planning-body-row")[0].Children.Skip(1).SkipLast(1).ToList();
        Assert.Equal(92, cells.Count);
        var withTask = cells.Select((td, i) => (td, i)).Where(c => c.td.QuerySelector(".planning-body-element") != null);
        // Index 0 is 1 March, so 3 to 7 are 4 to 8 March, both ends included.
        Assert.Equal([3, 4, 5, 6, 7], withTask.Select(c => c.i));
        var element = cells[3].QuerySelector(".planning-body-element")!;
        Assert.Equal("bulle pose", element.GetAttribute("title"));
        // The first entry of Bulles becomes the title of Pose's cells, and the task's Color
        // becomes their background.
        Assert.Equal("background-color:red", element.GetAttribute("style"));
    }

    [Theory]
    [InlineData(1, false)] // samedi 2 mars
    [InlineData(31, false)] // lundi de Pâques, 1er avril
    [InlineData(69, false)] // Ascension, 9 mai
    [InlineData(80, false)] // lundi de Pentecôte, 20 mai
    [InlineData(32, true)] // mardi 2 avril
    public void NonWorkingDaysAreMarkedInTheGrid(int dayIndex, bool working)
    {
        var cut = RenderSpring2024();

        // Row 1 is Peinture, which covers every day; the +1 skips the title cell. Non-working days
        // are greyed and hold no task element.
        var cell = cut.FindAll("tr.planning-body-row")[1].Children[dayIndex + 1];
        Assert.Equal(working, cell.QuerySelector(".planning-body-element") != null);
        Assert.Equal(!working, cell.GetAttribute("style") == "background-color: #8c8c8f;");
    }

    [Theory]
    [InlineData(2025, 4, 21, false)] // lundi de Pâques, Pâques en avril
    [InlineData(2024, 12, 25, false)] // Noël
    [InlineData(2024, 12, 22, false)] // dimanche
    [InlineData(2024, 12, 23, true)]
    public void CheckIfIsJourFerieeIsFalseForHolidaysAndSundays(int year, int month, int day, bool expected)
    {
        // The method returns true for a working day and false for holidays and Sundays. It is
        // called on a Planning built outside the renderer.
        Assert.Equal(expected, new Planning().CheckIfIsJourFeriee(new DateTime(year, month, day)));
    }

    [Fact]
    public async Task AClickOnATaskAndEditTaskBothReachEditTaskMethod()
    {
        var cut = RenderSpring2024();

        // The title cell of the first row and the first task element both belong to Pose, so each
        // passes "Pose".
        cut.Find("td.planning-body-row-title").Click();
        cut.FindAll(".planning-body-element")[0].Click();
        await cut.InvokeAsync(() => cut.Instance.EditTask("Peinture"));

        Assert.Equal(["Pose", "Pose", "Peinture"], _edited);
    }
}
