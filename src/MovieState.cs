/*
 * Plays a movie on the UIMoviePlayer GUI and pops back to the previous state when the player skips
 * it or it ends. begin shows the background and routes the movie system's output to the GUI's
 * screen; end closes the movie and removes both.
 */
using UnityEngine;
using UnityDebugger;

public class MovieState : EOA4ScenesState
{
    private UIMoviePlayer uiMoviePlayer;
    private bool SkipFirstFrame;

    public MovieState(string name, string sceneName, GameFramework.GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        UnityEngine.Debug.Log("MovieState begin");
        base.begin();
        gameApplication.ShowBG();

        uiMoviePlayer = gameApplication.guiManager.AddGUI<UIMoviePlayer>(typeof(UIMoviePlayer).Name);
        gameApplication.m_MovieSystem.SetTexture(uiMoviePlayer.MovieScreen);
        gameApplication.guiManager.Initialize();

        connect();

        uiMoviePlayer.Show();

        // The first update after begin returns early, so the skip checks start one frame later.
        SkipFirstFrame = true;
    }

    public override void end()
    {
        UnityEngine.Debug.Log("MovieState End");
        disconnect();
        gameApplication.HideBG();
        gameApplication.guiManager.DeleteGUI(typeof(UIMoviePlayer).Name);
        gameApplication.m_MovieSystem.CloseMovie();
    }

    public override void suspend()
    {
        disconnect();
    }

    public override void resume()
    {
        connect();
    }

    public override void update()
    {
        base.update();

        if (SkipFirstFrame)
        {
            SkipFirstFrame = false;
            return;
        }

        // Releasing Escape, any touch, or the movie finishing stops playback; the pop happens only
        // while isPlaying is true.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.touchCount >= 1 || gameApplication.m_MovieSystem.IsFinishedPlaying())
        {
            EOA4Application.instance.m_MovieSystem.StopMovie();

            if (isPlaying)
            {
                gameApplication.PopState();
            }
        }
    }

    private void connect()
    {
    }

    private void disconnect()
    {
    }
}
