/*
 * Holds one sheet row of up to ten level prices and turns them into a price array that ends at the
 * first level without a positive price.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UpgradableCloudData
{
	public string name;

	public int level1;
	public int level2;
	public int level3;
	public int level4;
	public int level5;
	public int level6;
	public int level7;
	public int level8;
	public int level9;
	public int level10;

	/// <summary>
	/// Example: level1 50, level2 120, level3 0, level4 300 gives [50, 120]; a non-positive level1
	/// gives an empty array.
	/// </summary>
	public int[] Prices()
	{
		List<int> prices = new List<int>();
		if (level1 > 0) prices.Add(level1); else return prices.ToArray();
		if (level2 > 0) prices.Add(level2); else return prices.ToArray();
		if (level3 > 0) prices.Add(level3); else return prices.ToArray();
		if (level4 > 0) prices.Add(level4); else return prices.ToArray();
		if (level5 > 0) prices.Add(level5); else return prices.ToArray();
		if (level6 > 0) prices.Add(level6); else return prices.ToArray();
		if (level7 > 0) prices.Add(level7); else return prices.ToArray();
		if (level8 > 0) prices.Add(level8); else return prices.ToArray();
		if (level9 > 0) prices.Add(level9); else return prices.ToArray();
		if (level10 > 0) prices.Add(level10);

		return prices.ToArray();
	}
}
