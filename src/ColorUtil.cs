/*
 * Packs three channel values into one integer with red highest: rgb(1, 2, 3) is 66051.
 */
using UnityEngine;

public static class ColorUtil
{
	public static int rgb(int r, int g, int b)
	{
		return 65536 * r + 256 * g + b;
	}

}
