/*
 * On entering this state, a coroutine applies per-round tile effects to faction 0 units one at a
 * time, then switches the stage to end of round. For each living unit it gathers the distinct
 * round effects of its occupied tiles, moves the camera to the unit and waits for the move before
 * playing each effect and changing HP or MP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FSM_Tile : FSM_State
{
	public FSM_Tile(string name, EOA4Application application) : base(name, application)
    {
    }

    public override void begin()
    {
        Debug.Log("End Tile begin");
        base.begin();
        gameApplication.StartCoroutine(HandleTileEffect());
    }
	public override void end()
    {
        Debug.Log("End Tile end");
        base.end();
	}

	IEnumerator HandleTileEffect()
    {
        List<UnitTB> units = stageSystem.GetAllUnitsOfFaction(0);
        bool Wait = false;
        foreach (UnitTB unit in units)
        {
            if(unit.IsDestroyed())
				continue;
            Tile[] tiles = unit.occupiedTiles;

            List<TileDBF> allEffect = new List<TileDBF>();
            foreach (Tile tile in tiles)
            {
                // A tile effect id of 0 is looked up as id 1.
                int tileID = tile.tileEffectGUID;
                if(tileID == 0)
                    tileID = 1;
                TileDBF dbf = GameDataDB.TileDB.GetData(tileID);
                if(dbf == null)
                    continue;
                if(allEffect.Contains(dbf))
					continue;
                if(!dbf.IsRoundEffect())
					continue;
                allEffect.Add(dbf);
            }

            if(allEffect.Count == 0)
                continue;

            // Raised as soon as any unit has at least one round effect.
            stageSystem.TileEffect = true;

            CameraControl.instance.AutoMoveCam(unit.getPoint000().position);
			yield return new WaitForSeconds(CameraControl.instance.autoMoveTime);

            foreach (TileDBF dbf in allEffect)
            {
                if(!string.IsNullOrEmpty(dbf.RoundEffect))
                    unit.playActData(dbf.RoundEffect);
                
                if(dbf.IsHPRoundEffect())
                {
                    Wait = true;
                    unit.AddHP(dbf.RoundValue, true, false);
				    // A unit killed by an HP effect gets no further effects from its tiles.
				    if(unit.IsDestroyed())
					    break;
                }
                else if(dbf.IsMPRoundEffect())
                {
                    Wait = true;
				    unit.AddMP(dbf.RoundValue, true);
                }
            }
        }

        // One 3-second wait at the end covers all HP and MP changes; with none, the round ends
        // right after the last camera move.
        if(Wait)
			yield return new WaitForSeconds(3.0f);

        stageSystem.changeToEndRound();
	}
}
