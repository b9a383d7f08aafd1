// Plays the game's part, and no more: loads the mod's ThingDef, makes spots of its thingClass, spawns them
// on the map shown, and ticks them. Run from the repository root: dotnet run --project example
using System.Reflection;
using System.Xml.Linq;
using RimWorld;
using Verse;
using Verse.AI.Group;

// Find.VisibleMap is set before any spot is placed, so the second placement below happens on the
// shown map; there it removes the first spot and prints a message, as the tests expect.
var map = new Map();
Find.VisibleMap = map;
// The first two lords are caravans meeting at (5, 0, 5) and (9, 0, 2); the third has a plain job
// and toil with no meetingPoint field, so Show prints "none" for it.
var lords = new List<Lord>
{
    new Lord { LordJob = new LordJob_FormAndSendCaravan(new IntVec3(5, 0, 5)), CurLordToil = new LordToil_PrepareCaravan_GatherAnimals(new IntVec3(5, 0, 5)) },
    new Lord { LordJob = new LordJob_FormAndSendCaravan(new IntVec3(9, 0, 2)), CurLordToil = new LordToil_PrepareCaravan_GatherItems(new IntVec3(9, 0, 2)) },
    new Lord { LordJob = new LordJob(), CurLordToil = new LordToil() },
};
map.lordManager.lords.AddRange(lords);
// pawnsSentTo starts at each toil's own meeting point before any spot exists; the plain LordToil
// does nothing and leaves it at (0, 0, 0).
lords.ForEach(lord => lord.CurLordToil.UpdateAllDuties());
Show();
foreach (var cell in new[] { new IntVec3(1, 0, 1), new IntVec3(3, 0, 7) })
{
    Console.WriteLine("Placing a caravan spot at " + cell);
    Game.Place(map, cell);
    Game.Tick(map);
    Show();
}

void Show()
{
    Console.WriteLine("Spots on the map: " + string.Join(", ", map.listerBuildings.allBuildingsColonist.Select(b => b.Position)));
    foreach (var lord in lords)
        Console.WriteLine($"  {lord.LordJob.GetType().Name}: job meets at {Game.MeetingPoint(lord.LordJob)}, toil at {Game.MeetingPoint(lord.CurLordToil)}, pawns sent to {lord.CurLordToil.pawnsSentTo}");
}

public static class Game
{
    /// <summary>
    /// Loaded once, from the build output folder, so the XML must be copied there; the ! assumes
    /// the file holds a ThingDef element.
    /// </summary>
    public static readonly XElement Def = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Defs/ThingDefs/CaravanSpot.xml")).Element("ThingDef")!;

    public static Thing Place(Map map, IntVec3 cell)
    {
        // The type name is qualified with the CaravanSpot assembly, so only that assembly is
        // searched; the class needs a public parameterless constructor, and the cast to Building
        // below throws for a class that is not one.
        var thing = (Thing)Activator.CreateInstance(Type.GetType(Def.Element("thingClass")!.Value + ", CaravanSpot")!)!;
        thing.Position = cell;
        thing.Map = map;
        map.listerBuildings.allBuildingsColonist.Add((Building)thing);
        return thing;
    }

    public static void Tick(Map map)
    {
        // A def with no tickerType element gives null here, so nothing ticks.
        if (Def.Element("tickerType")?.Value == "Normal")
            map.listerBuildings.allBuildingsColonist.ForEach(b => b.Tick());
    }

    /// <summary>
    /// The field is looked up as private and per instance on the object's own type; any type that
    /// declares no meetingPoint field yields "none".
    /// </summary>
    public static object MeetingPoint(object o) => o.GetType().GetField("meetingPoint", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(o) ?? "none";
}
