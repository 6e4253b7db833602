/*
 * Pairs a raycast hit with a separate z value supplied by the caller.
 */
using UnityEngine;
    
    
public class TouchHit{
	
	public TouchHit(RaycastHit newhit,float newz)
	{
		hit = newhit;
		z = newz;
	}
	
	public RaycastHit hit;
	
	public float z;
}
