// Stand-in for the game's assembly (Assembly-CSharp): only the members the mod uses, doing the least
// that lets it run. A build for the game references the game's own Assembly-CSharp.dll instead.
using System;
using System.Collections.Generic;
using RimWorld;
using Verse;
using Verse.AI.Group;

namespace Verse
{
    public struct IntVec3
    {
        public int x, y, z;

        public IntVec3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

        public static bool operator ==(IntVec3 a, IntVec3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(IntVec3 a, IntVec3 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is IntVec3 && this == (IntVec3)obj; }
        public override int GetHashCode() { return x ^ (y << 10) ^ (z << 20); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public enum DestroyMode { Vanish }

    public enum MessageSound { Negative }

    public static class Messages
    {
        /// <summary>
        /// This stub prints the text and ignores the sound, unlike the game, which shows the
        /// message on screen and plays the sound.
        /// </summary>
        public static void Message(string text, MessageSound sound) { Console.WriteLine(text); }
    }

    public static class Find
    {
        public static Map VisibleMap;
    }

    public class Map
    {
        public ListerBuildings listerBuildings = new ListerBuildings();
        public LordManager lordManager = new LordManager();
    }

    public class Thing
    {
        // Set by the host when it spawns the thing.
        public IntVec3 Position;
        public Map Map;

        public virtual void Tick() { }
        /// <summary>
        /// This stub only takes the thing out of the map's colonist building list, while the game's
        /// Destroy also despawns it and runs its full destruction.
        /// </summary>
        public virtual void Destroy(DestroyMode mode = DestroyMode.Vanish) { Map.listerBuildings.allBuildingsColonist.Remove(this as Building); }
    }

    public class Building : Thing { }
}

namespace Verse.AI.Group
{
    public class LordJob { }

    public class LordToil
    {
        // Where UpdateAllDuties last sent the toil's pawns.
        public IntVec3 pawnsSentTo;

        public virtual void UpdateAllDuties() { }
    }

    public class Lord
    {
        public LordJob LordJob;
        public LordToil CurLordToil;
    }

    public class LordManager
    {
        public List<Lord> lords = new List<Lord>();
    }
}

namespace RimWorld
{
    public class ListerBuildings
    {
        public List<Building> allBuildingsColonist = new List<Building>();
    }

    public class LordJob_FormAndSendCaravan : LordJob
    {
        private IntVec3 meetingPoint;

        public LordJob_FormAndSendCaravan(IntVec3 meetingPoint) { this.meetingPoint = meetingPoint; }
    }

    public class LordToil_PrepareCaravan_GatherAnimals : LordToil
    {
        private IntVec3 meetingPoint;

        public LordToil_PrepareCaravan_GatherAnimals(IntVec3 meetingPoint) { this.meetingPoint = meetingPoint; }
        public override void UpdateAllDuties() { pawnsSentTo = meetingPoint; }
    }

    public class LordToil_PrepareCaravan_GatherItems : LordToil
    {
        private IntVec3 meetingPoint;

        public LordToil_PrepareCaravan_GatherItems(IntVec3 meetingPoint) { this.meetingPoint = meetingPoint; }
        public override void UpdateAllDuties() { pawnsSentTo = meetingPoint; }
    }

    public class LordToil_PrepareCaravan_GatherSlaves : LordToil
    {
        private IntVec3 meetingPoint;

        public LordToil_PrepareCaravan_GatherSlaves(IntVec3 meetingPoint) { this.meetingPoint = meetingPoint; }
        public override void UpdateAllDuties() { pawnsSentTo = meetingPoint; }
    }
}
