/*
 * Base of every table row: the row's GUID, by which T_GameDB keys it. The converter fills the
 * fields; ParseJson is the hook where a row derives its own values from them, and here adds nothing.
 */
using System;

public class BaseDBF : I_BaseDBF
{
	public int GUID;

	public virtual void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
}
