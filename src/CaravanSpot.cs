/*
 * A colonist building that keeps each caravan being formed on its map gathering at its own cell.
 * Its constructor removes an earlier spot found on the visible map and caches reflection handles
 * to the non-public meetingPoint fields. Each tick then writes the building's position into the
 * caravan lord job and into its current gather toil wherever the stored point differs.
 */
using RimWorld;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Verse;
using Verse.AI.Group;

namespace CaravanSpot
{
    public class CaravanSpot : Building
    {
        /// <summary>
        /// Static handles shared by all instances, filled once by the first constructor and read
        /// every tick.
        /// </summary>
        private static FieldInfo lordJob_meetingPointFieldInfo;
        private static FieldInfo lordToilGatherAnimal_meetingPointFieldInfo;
        private static FieldInfo lordToilGatherItems_meetingPointFieldInfo;
        private static FieldInfo lordToilGatherSlaves_meetingPointFieldInfo;

        public CaravanSpot()
        {
            if (Find.VisibleMap != null)
            {
                // Takes the first CaravanSpot among the visible map's colonist buildings, which is
                // then destroyed so the new spot replaces it.
                CaravanSpot existingSpot = (from b in Find.VisibleMap.listerBuildings.allBuildingsColonist
                                            where b is CaravanSpot
                                            select b as CaravanSpot).FirstOrDefault();
                if (existingSpot != null)
                {
                    existingSpot.Destroy(DestroyMode.Vanish);
                    Messages.Message("Only one caravan spot allowed per map.  Removing old spot.", MessageSound.Negative);
                }
            }

            // Only this field is tested because all four handles are assigned together in the
            // block below.
            if (lordJob_meetingPointFieldInfo == null)
            {
                lordJob_meetingPointFieldInfo = typeof(LordJob_FormAndSendCaravan).GetField("meetingPoint", BindingFlags.Instance | BindingFlags.NonPublic);
                lordToilGatherAnimal_meetingPointFieldInfo = typeof(LordToil_PrepareCaravan_GatherAnimals).GetField("meetingPoint", BindingFlags.Instance | BindingFlags.NonPublic);
                lordToilGatherItems_meetingPointFieldInfo = typeof(LordToil_PrepareCaravan_GatherItems).GetField("meetingPoint", BindingFlags.Instance | BindingFlags.NonPublic);
                lordToilGatherSlaves_meetingPointFieldInfo = typeof(LordToil_PrepareCaravan_GatherSlaves).GetField("meetingPoint", BindingFlags.Instance | BindingFlags.NonPublic);
            }
        }

        public override void Tick()
        {
            base.Tick();

            List<Lord> lords = Map.lordManager.lords;
            // Lords other than caravan-forming ones are skipped.
            foreach (Lord lord in lords)
            {
                LordJob lordJob = lord.LordJob;

                if (lordJob is LordJob_FormAndSendCaravan)
                {
                    // GetValue returns a boxed IntVec3, so it is cast before comparing; writing
                    // only on a difference keeps the set-and-refresh work from repeating every
                    // tick.
                    if ((IntVec3)lordJob_meetingPointFieldInfo.GetValue(lordJob) != this.Position)
                    {
                        lordJob_meetingPointFieldInfo.SetValue(lordJob, this.Position);
                    }

                    // Only the toil the lord is in now is adjusted; a later toil is corrected on
                    // the first tick after the lord enters it.
                    LordToil lordToil = lord.CurLordToil;
                    if (lordToil is LordToil_PrepareCaravan_GatherAnimals)
                    {
                        LordToil_PrepareCaravan_GatherAnimals toil = (LordToil_PrepareCaravan_GatherAnimals)lordToil;
                        if ((IntVec3)lordToilGatherAnimal_meetingPointFieldInfo.GetValue(toil) != this.Position)
                        {
                            lordToilGatherAnimal_meetingPointFieldInfo.SetValue(toil, this.Position);
                            // Duties are recomputed after the write so pawns already given a
                            // gathering duty go to the new point, not the old one.
                            toil.UpdateAllDuties();
                        }
                    }
                    // The three toil checks are separate ifs, but a toil matches at most one since
                    // each cast targets a different class.
                    if (lordToil is LordToil_PrepareCaravan_GatherItems)
                    {
                        LordToil_PrepareCaravan_GatherItems toil = (LordToil_PrepareCaravan_GatherItems)lordToil;
                        if ((IntVec3)lordToilGatherItems_meetingPointFieldInfo.GetValue(toil) != this.Position)
                        {
                            lordToilGatherItems_meetingPointFieldInfo.SetValue(toil, this.Position);
                            toil.UpdateAllDuties();
                        }
                    }
                    if (lordToil is LordToil_PrepareCaravan_GatherSlaves)
                    {
                        LordToil_PrepareCaravan_GatherSlaves toil = (LordToil_PrepareCaravan_GatherSlaves)lordToil;
                        if ((IntVec3)lordToilGatherSlaves_meetingPointFieldInfo.GetValue(toil) != this.Position)
                        {
                            lordToilGatherSlaves_meetingPointFieldInfo.SetValue(toil, this.Position);
                            toil.UpdateAllDuties();
                        }
                    }
                }
            }
        }
    }
}
