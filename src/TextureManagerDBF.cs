/*
 * Pairs a texture name with its atlas name; ParseJson does nothing.
 */
using System;


public class TextureManagerDBF : BaseDBF
{	
	
	public String AtlasName;
	public String TextureName;	
	
	public TextureManagerDBF ()
	{
		
	}
	
	public override void ParseJson (String JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
}
