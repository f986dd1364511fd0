/*
 * Holds one translated text entry in Data; ParseJson adds nothing.
 */
using System;

public class StringTableDBF : BaseDBF 
{
	public String Data ;//	文字翻譯

    public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
