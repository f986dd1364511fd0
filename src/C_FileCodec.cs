/*
 * Stand-in for the codec that hides the game's shipped (encoded .dbfs) tables. By the project's
 * rule it decodes nothing: every call gives empty text, so an encoded table loads with no rows.
 * No encoded table ships; the plain .dbf tables are read without it.
 */
using System;

public class C_FileCodec
{
	public static string DecodeBytes(byte[] Data)
	{
		return string.Empty;
	}

	public static string DecodeFile2(string FileName)
	{
		return string.Empty;
	}
}
