/*
 * Reads a graphics quality level from the first line of a settings file, falling back to 2 when
 * the file is missing or the line holds no '='. The iOS entry point returns a fixed 2, and the
 * hardware helpers each map one SystemInfo value onto the same 0 to 2 scale.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class ChooseQualityTool {
    public static int GetIOSQualityLevel(){
        return GetIOSLevel();
    }
    //取得游戏画质品级（高中低）
    public static int GetQualityLevel(){
        string path = ResourceLocPath.GetQualitySettingsFilePath();
        // 2 is returned unchanged when the settings file does not exist.
        int level = 2;//初始化游戏画质品级 为 高
        string str = null;
        
        if(!File.Exists(path))
        {
            UnityDebugger.Debugger.Log("*********ExecuteGameFromCheckQualitySetting unityFile First*****************");
            return level;
        }else
        {
            using(StreamReader sr = new StreamReader(path))
            {
                // Only the first line is read; any later lines are ignored.
                str = sr.ReadLine();
            }

            level = getNumber(str);
            return level;
        }
    }

    //解析字符串，读取等号右边的数字
    static int getNumber(string str){
        // Everything after the first '=' is parsed as the number, e.g. "quality=1" gives 1. A null
        // line or one without '=' gives 2, and a remainder that is not an integer, such as the
        // empty text after "quality=", makes int.Parse throw.
        if(str == null){
            return 2;
        }
        char[] chars = str.ToCharArray();
        int index = System.Array.IndexOf(chars,'=');
        StringBuilder sb = new StringBuilder();

        if(index < 0){
            return 2;
        }
        if(chars.Length <= index){
            return 2;
        }
        for(int i = index + 1;i < chars.Length;i++){
            sb.Append(chars[i]);
        }
        int number = int.Parse(sb.ToString());
        return number;
    }

    /// <summary>
    /// Graphics memory in megabytes: under 100 gives 0, under 150 gives 1, anything else 2.
    /// </summary>
    static int GetVRAMPoint(){
        int vram = SystemInfo.graphicsMemorySize;
        if(vram < 100){
            return 0;
        }
        if (vram < 150) {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// A version string that matches none of the three OpenGL ES checks, such as one for Direct3D,
    /// falls through to 1.
    /// </summary>
    static int GetOpenGLPoint(){
        string gl = SystemInfo.graphicsDeviceVersion;
        if(gl.Contains("OpenGL ES 1")){
            return 0;
        }
        if(gl.Contains("OpenGL ES 2")){
            return 1;
        }
        if(gl.Contains("OpenGL ES 3")){
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Up to 2 cores gives 0, up to 4 gives 1, more gives 2.
    /// </summary>
    static int GetProcessorPoint(){
        int cpu = SystemInfo.processorCount;
        if(cpu <= 2){
            return 0;
        }
        if(cpu <= 4){
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// System memory in megabytes: below 1024 gives 0, below 2048 gives 1.
    /// </summary>
    static int GetMemoryPoint(){
        int memory = SystemInfo.systemMemorySize;
        if(memory < 1024){
            return 0;
        }
        if(memory < 2048){
            return 1;
        }
        return 2;
    }

    static int GetIOSLevel()
    {
        int iosLevel = 2;
        return iosLevel;
    }
}
