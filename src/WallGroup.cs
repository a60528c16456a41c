/*
 * Turns an ordered chain of WallBlocks into a polygon. CreatePoints must run before IsClosed or
 * IsReverse, because both read its results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

 public class WallGroup  {
	
	public List<Vector2> points;
	public List<WallBlock> wallblocks = new List<WallBlock>();
	
	private double angleSum;
	
	public WallGroup() {
		
	}
	
	public bool IsClosed {
		get {
			bool isClosed = false;
			if (Mathf.Abs(points[points.Count-1].x - points[0].x) < 0.5f) 
			if (Mathf.Abs(points[points.Count-1].y - points[0].y) < 0.5f) {
				isClosed = true;
			}
			return isClosed;
		}
	}
	
	public bool Contains(WallBlock wb) {
		if (wallblocks!= null && wallblocks.Contains(wb)) {
			return true;
		}
		return false;
	}
	
	public bool IsReverse() {
		if (angleSum<0.0f) {
			return true;
		}
		return false;
	}
	
	public void CreatePoints() {
		angleSum = 0;
		
		points = new List<Vector2>();
		
		foreach (WallBlock wb in wallblocks) {
			points.Add(new Vector2(wb.fromPos.x, wb.fromPos.y));
		}
		// An empty wallblocks list makes this lookup throw.
		points.Add(new Vector2(wallblocks[wallblocks.Count-1].toPos.x, wallblocks[wallblocks.Count-1].toPos.y));
		
		
        for (int i = 0; i < points.Count-1; i++)
        {
			int k = ((i+1) % points.Count);
			Vector2 q = points[i];
			Vector2 p = points[k];
			// For (0,0),(0,1),(1,1) the sum is 0+2=2, so the order is kept. The same points in
			// reverse sum to -2, so the list is reversed.
			angleSum += (p.x - q.x)*(p.y + q.y);
		}
		if (angleSum < 0.0) 
            points.Reverse();
		
	}
	
}
