/*
 * One side of a battle: its units, how many of them died, and whether its phase is over.
 * factionID is the index in StageSystem.allFactions and the units' RoleDBF.FactionID.
 */
using System.Collections.Generic;

public class Faction
{
    // Phases run in this order; MOVETARGET is the count of factions that get a phase.
    public enum FACTION
    {
        PLAYER,
        ENEMY,
        MOVETARGET,
    }

    public int factionID;
    public List<UnitTB> allUnitList = new List<UnitTB>();
    public int deadCount;
    public bool factionDone;

    // A new phase of this faction begins.
    public void reset()
    {
        factionDone = false;
    }

    // Ends the faction's phase.
    public void allDone()
    {
        factionDone = true;
    }

    // Every living unit has acted.
    public bool isAllDone()
    {
        foreach (UnitTB unit in allUnitList)
        {
            if (!unit.IsDestroyed() && !unit.IsActionCompleted())
                return false;
        }
        return true;
    }

    public bool isAllDie()
    {
        foreach (UnitTB unit in allUnitList)
        {
            if (!unit.IsDestroyed())
                return false;
        }
        return true;
    }
}
