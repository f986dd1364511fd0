/*
 * Keeps a static table of commands keyed by lower-case name. CmdProc accepts only text that starts
 * with '/' and splits the rest into arguments. It passes the whole array, name included, to the
 * registered function and returns that function's result.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsoleCommand {
	//命令的执行体
	public delegate bool CmdFunction(string[] Argv);
	
	// 管理类型
	private class CmdManageStruct
	{
		public string Name;
		public string Help;
		public CmdFunction Fun;
	}
	
	private static Dictionary<string,CmdManageStruct> m_Cmds = new Dictionary<string, CmdManageStruct>();
	
	//注册命令
	public static void RegCommand(string Cmd, CmdFunction Fun, string Help)
	{
		string str = Cmd.ToLower();
		CmdManageStruct info = new CmdManageStruct();
		info.Name = str;
		info.Fun = Fun;
		info.Help = Help;
		// Dictionary.Add throws when a name, ignoring case, is already registered.
		m_Cmds.Add(str, info);
	}
	
	public static bool CmdProc(string Str)
	{
		// 是否是命令
		int idx = Str.IndexOf("/");
		// Rejects text shorter than two characters and text whose first '/' is not at index 0,
		// such as "hi /x".
		if (Str.Length < 2 || idx == -1 || idx > 0)
		{
			return false;
		}
		string StrTemp = Str.Substring(1);
		char[] trim = {' ',',','.',':','\t', '\n'};
		// Consecutive separators produce empty entries, so "/cmd  5" yields {"cmd", "", "5"}.
		string[] Argv = StrTemp.Split(trim);
		///获得数据
		int Argc = Argv.Length;
		
		if (Argc <= 0)
		{
			return false;
		}
		if (!m_Cmds.ContainsKey(Argv[0].ToLower()))
		{
			return false;
		}
		
		CmdManageStruct cmd = m_Cmds[Argv[0].ToLower()];
			
		if (cmd == null)
		{
			return false;
		}
		return cmd.Fun(Argv);
	}
	
	
	public static string[] GetCommandList()
	{
		List<string> commandList = new List<string>();
		foreach(CmdManageStruct cmd in m_Cmds.Values)
		{
			string str = cmd.Name + "  " +cmd.Help;
			commandList.Add(str);
		}
		return commandList.ToArray();
	}
}
