/*
 * Stand-in for the Traditional-to-Simplified Chinese text converter: no served package converts
 * Traditional to Simplified Chinese, so the text comes back unchanged.
 */
using System;

public class ChineseConvertor
{
	public static string TCtoSC(string Source)
	{
		return Source;
	}
}
