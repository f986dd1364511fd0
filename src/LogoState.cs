/*
 * Plays two intro movies in turn over the UILogo GUI, then starts loading the game database. begin
 * shows the GUI and starts one coroutine that drives the whole sequence; end only deletes the GUI.
 */
using UnityEngine;
using System.Collections;

public class LogoState : EOA4ScenesState
{
    private UILogo logo;

    public LogoState(string name, string sceneName, GameFramework.GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        Debug.Log("LogoState BEGIN");

        base.begin();

        logo = gameApplication.guiManager.AddGUI<UILogo>(typeof(UILogo).Name);
        gameApplication.guiManager.Initialize();

        logo.Show();

        gameApplication.StartCoroutine(PlayLogoMovieAndChangeToNextState());
    }

    public override void end()
    {
        gameApplication.guiManager.DeleteGUI(typeof(UILogo).Name);
        logo = null;
        Debug.Log("LogoState End");
    }

    private IEnumerator PlayLogoMovieAndChangeToNextState()
    {
        string[] MovieList = new string[2];
        string MovieName = "openning";

        MovieList[0] = "telsalia";
        MovieList[1] = "openning";

        for (int i = 0; i < MovieList.Length; i++)
        {
            if (string.IsNullOrEmpty(MovieList[i]))
            {
                continue;
            }

            gameApplication.m_MovieSystem.PlayMovie(MovieList[i]);

            yield return null;

            // After starting a movie it waits one frame, then waits until this state is again the
            // application's current state before stopping the movie.
            while (gameApplication.GetCurrentGameState() != this)
            {
                yield return null;
            }

            gameApplication.m_MovieSystem.StopMovie();

            // A half-second gap separates the movies, with no gap after the last one.
            if (i < MovieList.Length - 1)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        yield return null;

        // The DBF switch runs as its own coroutine on the application rather than being awaited
        // here.
        gameApplication.StartCoroutine(gameApplication.SwitchToLoadingDBF());
    }
}
