/*
 * These tests check the placed spot through the example host's Game helpers. The first test places
 * a spot while no map is shown and ticks it twice. After the first tick, every caravan lord's job
 * and toil must meet at the spot, with pawns sent there, while the non-caravan lord is left alone.
 * The second tick must not send pawns again. The second test captures console output to read the
 * message printed when a second spot on the shown map replaces the first.
 */
using RimWorld;
using Verse;
using Verse.AI.Group;

public class CaravanSpotTests
{
    [Fact]
    public void SpotMadeBeforeAnyMapIsShownPullsCaravansOnceWhenTicked()
    {
        Find.VisibleMap = null;
        var map = new Map();
        var far = new IntVec3(9, 0, 9);
        var toils = new LordToil[] { new LordToil_PrepareCaravan_GatherAnimals(far), new LordToil_PrepareCaravan_GatherItems(far), new LordToil_PrepareCaravan_GatherSlaves(far) };
        var caravans = toils.Select(toil => new Lord { LordJob = new LordJob_FormAndSendCaravan(far), CurLordToil = toil }).ToList();
        // This lord has a caravan toil but a plain job, and its toil's meeting point is expected
        // to stay far, so a caravan toil alone does not qualify a lord.
        var other = new Lord { LordJob = new LordJob(), CurLordToil = new LordToil_PrepareCaravan_GatherItems(far) };
        map.lordManager.lords.AddRange(caravans.Append(other));
        var cell = new IntVec3(2, 0, 3);

        var spot = Game.Place(map, cell);
        spot.Tick();

        foreach (var lord in caravans)
        {
            Assert.Equal(cell, Game.MeetingPoint(lord.LordJob));
            Assert.Equal(cell, Game.MeetingPoint(lord.CurLordToil));
            Assert.Equal(cell, lord.CurLordToil.pawnsSentTo);
            // Resetting to far lets the second tick show whether duties are sent again; the final
            // assert expects they are not.
            lord.CurLordToil.pawnsSentTo = far;
        }
        Assert.Equal(far, Game.MeetingPoint(other.CurLordToil));

        spot.Tick();
        Assert.All(toils, toil => Assert.Equal(far, toil.pawnsSentTo));
    }

    [Fact]
    public void PlacingASecondSpotOnTheShownMapRemovesTheFirstWithAMessage()
    {
        var map = new Map();
        Find.VisibleMap = map;
        var shown = new StringWriter();
        // Messages.Message in the stub writes to the console, so redirecting it captures the
        // removal message.
        Console.SetOut(shown);

        var first = Game.Place(map, new IntVec3(1, 0, 1));
        Assert.Equal("", shown.ToString());
        Assert.Equal(new[] { first }, map.listerBuildings.allBuildingsColonist);

        var second = Game.Place(map, new IntVec3(3, 0, 7));
        Assert.Equal(new[] { second }, map.listerBuildings.allBuildingsColonist);
        // Trim drops the line break that WriteLine adds.
        Assert.Equal("Only one caravan spot allowed per map.  Removing old spot.", shown.ToString().Trim());
        Assert.Equal("Normal", Game.Def.Element("tickerType")?.Value);
    }
}
