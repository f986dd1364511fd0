using UnityEngine;
using Xunit;

// A first start plays the benchmark: with no quality file, the first scene's check loads the benchmark scene,
// measures the frame rate for five seconds, writes the level it earns and goes on to the logo scene; the level is
// read back by ChooseQualityTool (the high level while there is no file).
public class QualityBenchmarkTests
{
    [Fact]
    public void AFirstStartWritesTheLevelThatTheBenchmarksFrameRateEarns()
    {
        GameRun.Start();
        Assert.Equal(1, ChooseQualityTool.GetQualityLevel());
    }
}
