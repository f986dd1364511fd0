using System;
using System.IO;
using UnityEngine;
using Xunit;

// The first start's benchmark: with no quality file it loads the benchmark scene, measures the frame
// rate for updateInterval seconds, writes the level it earns and goes on to the logo scene; the
// level is read back by ChooseQualityTool (the high level while there is no file).
public class QualityBenchmarkTests
{
    [Fact]
    public void BenchmarkWritesTheLevelThatTheFrameRateEarnsAndGoesToTheLogo()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string before = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        try
        {
            Assert.Equal(2, ChooseQualityTool.GetQualityLevel());
            CheckQualitySetting check = new GameObject("Benchmark").AddComponent<CheckQualitySetting>();
            check.updateInterval = 1f;
            for (int i = 0; i < 60; i++) PlayerLoop.Frame();
            Assert.Equal("Logo", Application.loadedLevelName);
            Assert.True(check == null);
            Assert.Equal(1, ChooseQualityTool.GetQualityLevel());
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", before);
            Directory.Delete(folder, true);
        }
    }
}
