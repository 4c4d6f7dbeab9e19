/*
 * Holds two 5x5 grids of 0s and 1s, which the static constructor adds to maps on first use of the
 * class, with map1 at index 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestConfig {
	public static int[,] map1 = new int[,] {{1,0,0,0,1},{1,1,1,1,1},{1,0,1,0,1},{0,1,0,1,0},{1,1,1,1,1}};
	public static int[,] map2 = new int[,] {{1,1,0,1,1},{1,1,0,1,1},{0,0,1,0,0},{0,1,0,1,0},{1,0,1,0,1}};

	public static List<int[,]> maps = new List<int[,]>();

	static TestConfig () {
		maps.Add (map1);
		maps.Add (map2);
	}

	void Start () {
	}
	
	void Update () {
	
	}
}
