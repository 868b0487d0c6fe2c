/*
 * Holds the playable area's axis limits and tests whether a point lies within them.
 */
using UnityEngine;

public class World : MonoBehaviour {
	
	public float maxX;
	public float minX;
	
	public float maxZ;
	public float minZ;
	
	public float maxY;
	
	
	public bool CheckInWorld(Vector3 v)
	{
		// Bounds are strict, and Y has no lower limit.
		if(minX < v.x && v.x < maxX &&
		   v.y < maxY &&
		   minZ < v.z && v.z < maxZ)
		{
			return true;
		}
		
		return false;
	}
}
