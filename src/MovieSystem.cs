/*
 * Plays a movie in MovieState. There is no video here, so a movie ends at once: PlayMovie pushes
 * MovieState, which finds the movie finished on its next update and leaves. Nothing is drawn on
 * the screen that SetTexture names.
 */
using UnityEngine;

public class MovieSystem
{
    public void PlayMovie(string movieName)
    {
        EOA4Application.instance.PushState(typeof(MovieState).Name);
    }

    public void SetTexture(Object screen)
    {
    }

    public bool IsFinishedPlaying()
    {
        return true;
    }

    public void StopMovie()
    {
        MusicControlSystem.StopMovieMusic();
    }

    public void CloseMovie()
    {
        StopMovie();
    }
}
