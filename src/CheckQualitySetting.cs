/*
 * Picks a quality level once by benchmarking. If no settings file exists, it loads the benchmark
 * scene at quality 2 and averages the frame rate for updateInterval seconds. It then writes a
 * level to the file and goes to the Logo scene. If the file already exists it goes straight to
 * Logo. The object survives scene loads so that Update can keep sampling inside the benchmark
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;

public class CheckQualitySetting : MonoBehaviour {
    private string BenchMarkSceneName ="S_015";
    private string FilePath;
	private bool  bCalculate = false;
	private float fTimer = 0.0f;
	private float accum = 0.0f;
	private int frames = 0;
	public float updateInterval = 5.0f;
	
	void Awake ()
	{		
	   DontDestroyOnLoad(this);
	}
    // Use this for initialization
    void Start () 
	{
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;
		FilePath = ResourceLocPath.GetQualitySettingsFilePath();
		if (!File.Exists(FilePath)) 
		{
            StartCoroutine(LoadBenchMark());
		}
		else
		{
            GoToLogoScene();
		}
		
	}
    private void BenchMark()
    {
        Application.LoadLevel(BenchMarkSceneName);
    }
    private void GoToLogoScene()
    {
        Application.LoadLevel("Logo");
        GameObject.DestroyImmediate(gameObject);
    }
	
    IEnumerator LoadBenchMark()
    {
        QualitySettings.SetQualityLevel(2);

		AsyncOperation async = Application.LoadLevelAsync(BenchMarkSceneName);
		yield return async;
	
        Debug.Log("Loading complete");
        
		// Two more frames pass after loading before sampling is switched on.
		yield return null;
        yield return null;
		
		bCalculate = true;
    }
	
	void SaveINI(float FPS) 
	{
        int qualityLevel = 0;
        // An average of 35 fps gives level 1, 60 gives 2 and 15 gives 0. If no frames were
        // sampled, 0/0 is NaN, which fails every comparison and ends in level 0.
        if (FPS < 20)
        {
            qualityLevel = 0;
        }
        else if (FPS >= 20 && FPS < 50)
        {
            qualityLevel = 1;
        }
        else if (FPS >= 50)
        {
            qualityLevel = 2;
        }
        else
        {
            qualityLevel = 0;
        }
        using (StreamWriter sw = new StreamWriter(FilePath, false, Encoding.UTF8))
        {
            sw.WriteLine("QualityLevel =" + qualityLevel);
            sw.Close();
        }
	}

	void CalculateFPS() 
	{
        // timeScale/deltaTime is this frame's rate, and Update divides the running sum by frames
        // to get the mean.
        this.accum += Time.timeScale / Time.deltaTime;
        this.frames++;
	}

    // Update is called once per frame
    void Update ()
	{
		if (bCalculate)
		{
			// Update fTimer
			fTimer += Time.deltaTime;
			if (fTimer >= updateInterval) 
			{
				bCalculate = false;
                 
                float QFPS = accum / frames;
                SaveINI(QFPS);
                Application.LoadLevel("Logo");
                GameObject.DestroyObject(gameObject);
			}
			else
			{
				CalculateFPS();
			}
		}
	}
}
