/*
 * Holds per-car arrow offsets and per-level spawn paths that GamePlay reads by CarNumber-1 and
 * currentlevel-1.
 */
using UnityEngine;

public class TrollyManagement : MonoBehaviour {

	public Vector3[][] arrowDistance = new Vector3[][]{new Vector3[]{new Vector3(0f,1.7f,-0.6f)},new Vector3[]{new Vector3(0f,1.62f,-0.6f)}};


	/// <summary>
	/// Each row is one level; the first index places the player and the rest are parking targets,
	/// in order.
	/// </summary>
	public int[][] levelPath	= new int[][]{ new int[]{0,33},new int[]{33,23},new int[]{3,5,4},
		new int[]{7,11,9},new int[]{10,8,12},new int[]{13,14,16},
		new int[]{17,18,19,20},new int[]{21,22,23,24},new int[]{26,25,27,35},
		new int[]{15,30,31,32},new int[]{33,34,35,36,10},new int[]{8,19,18,20,23},
		new int[]{34,14,13,12,35},new int[]{30,16,32,36,23},new int[]{9,29,12,11,16},
		new int[]{15,17,11,10,13,8},new int[]{16,15,27,23,20,36},new int[]{1,4,21,35,34,3},
		new int[]{9,1,35,12,34,26},new int[]{10,8,4,21,18,32}
	}; 
}
