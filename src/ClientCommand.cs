/*
 * Passes console input to ConsoleCommand. When the input is not handled as a command, raises
 * doDisplayMessage with the raw text. GetStr is a command body that shows a GameDataDB string by
 * id.
 */
using UnityEngine;

public class ClientCommand : MonoBehaviour {
	public delegate void DisplayMessage(string msg);
	public static event DisplayMessage doDisplayMessage;


	public static void RegCommand(){
	}
	
	public static bool RunCommand(string CommandStr)
	{
		bool b = ConsoleCommand.CmdProc(CommandStr);
		if (!b) 
		{
			ShowText(CommandStr);
		}
		
		return b;
	}
	
	static void ShowText(string text)
	{
		if (doDisplayMessage!= null)
		{
			doDisplayMessage(text);
		}
	}
	
	public static bool GetStr(string[] Args)
	{
		if (Args.Length < 2)
		{
			return false;
		}
		int id = 0;
		// When parsing fails, TryParse leaves id at 0, so an argument "abc" looks up id 0.
		int.TryParse(Args[1], out id) ;
		
		string msg = "string[" + id + "]:" + GameDataDB.GetString(id);
		
		ShowText(msg);
		return true;
	}
}
