/*
 * Static P/Invoke bindings that forward each call straight to an export of a native library, with
 * no managed logic in between.
 */
using System.Runtime.InteropServices;

public static class GameCorAPI
{
    [DllImport("GameDLL/GameKernel", EntryPoint = "InitFlag")]
    public static extern void InitFlag();

    [DllImport("GameDLL/GameKernel", EntryPoint = "ClearFlag")]
    public static extern void ClearFlag();

    [DllImport("GameDLL/GameKernel", EntryPoint = "DestroyFlag")]
    public static extern void DestroyFlag();

    [DllImport("GameDLL/GameKernel", EntryPoint = "FlagON")]
    public static extern void FlagON(int flag);

    [DllImport("GameDLL/GameKernel", EntryPoint = "FlagOFF")]
    public static extern void FlagOFF(int flag);

    /// <summary>
    /// The bool return uses default marshaling as a 4-byte integer, so any nonzero native result
    /// reads as true.
    /// </summary>
    [DllImport("GameDLL/GameKernel", EntryPoint = "GetFlag")]
    public static extern bool GetFlag(int flag);

    /// <summary>
    /// The native side receives a pointer to the byte rather than its value; GetFlagData takes the
    /// same form.
    /// </summary>
    [DllImport("GameDLL/GameKernel", EntryPoint = "SetFlagData")]
    public static extern void SetFlagData(ref byte flag);

    [DllImport("GameDLL/GameKernel", EntryPoint = "GetFlagData")]
    public static extern void GetFlagData(ref byte flag);

    [DllImport("GameDLL/GameKernel", EntryPoint = "GetMinID")]
    public static extern int GetMinID(int chapId);

    [DllImport("GameDLL/GameKernel", EntryPoint = "GetMaxID")]
    public static extern int GetMaxID(int chapId);

    [DllImport("GameDLL/GameKernel", EntryPoint = "CheckSpotCheck1")]
    public static extern bool CheckSpotCheck1();
}

public static class QQAPI
{
    /// <summary>
    /// Binds a separate native library. If it cannot be loaded, the first call throws
    /// DllNotFoundException.
    /// </summary>
    [DllImport("paul", EntryPoint = "CheckRAIL_SDK")]
    public static extern bool CheckRAIL_SDK();
}
