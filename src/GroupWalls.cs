/*
 * Groups the scene's wall blocks into chains whose ends meet within connectTolerance, and builds
 * one WallGroup per chain that then creates its points. Each block not yet grouped seeds a new
 * group, which GetGroup extends by following block ends. The wallgroups list built so far decides
 * which blocks are already taken.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupWalls {

    public List<WallGroup> wallgroups;
    public float connectTolerance = 0.5f;

    bool isContained(WallBlock wb) {
        foreach (WallGroup wg in wallgroups) {
            if (wg.Contains(wb)) return true;
        }
        return false;
    }
    public void GroupAllWalls() {

        wallgroups = new List<WallGroup>();

        Object[] wallblocksO = Object.FindSceneObjectsOfType(typeof(WallBlock));
        List<WallBlock> wallblocks = new List<WallBlock>();

        foreach (Object o in wallblocksO) {
            WallBlock wb = o as WallBlock;
            wallblocks.Add(wb);
        }

        foreach (WallBlock wb in wallblocks) {
            if (!isContained(wb)) {
                List<WallBlock> grouped = new List<WallBlock>();
                grouped.Add(wb);
                GetGroup(wb, grouped, wallblocks);
                WallGroup wg = new WallGroup();
                wg.wallblocks = grouped;
                wg.CreatePoints();
                wallgroups.Add(wg);
            }
            
        }
    }

    /// <summary>
    /// A depth-first chain walk from wb.toPos. Blocks already in wbs are skipped, which stops
    /// cycles, and so are blocks of an earlier group, so no block joins two groups. The recursion
    /// depth grows with the chain length.
    /// </summary>
    public void GetGroup(WallBlock wb, List<WallBlock> wbs, List<WallBlock> allBlocks) {
        foreach (WallBlock block in allBlocks) {
            if (!wbs.Contains(block) && !isContained(block)) {
                // fromPos is checked first, so a block with both ends near the chain end joins
                // without being flipped.
                if (Vector3.Distance(wb.toPos, block.fromPos) < connectTolerance)
                {
                    wbs.Add(block);
                    GetGroup(block, wbs, allBlocks);
                }
                else if (Vector3.Distance(wb.toPos, block.toPos) < connectTolerance)
                {
                    // A block joined at its toPos is flipped in place so the chain continues from
                    // its other end. A chain ending at (2,0) that meets a block from (5,0) to
                    // (2,0) turns that block into (2,0) to (5,0).
                    Vector3 temp = block.toPos;
                    block.toPos = block.fromPos;
                    block.fromPos = temp;
                    wbs.Add(block);
                    GetGroup(block, wbs, allBlocks);
                }
            }
        }
    }
}
