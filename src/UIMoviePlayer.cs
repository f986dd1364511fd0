/*
 * The movie screen: MovieScreen is the texture the movie system plays the movie on.
 */
using UnityEngine;

public class UIMoviePlayer : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIMoviePlayer";

    public UITexture MovieScreen;

    private UIMoviePlayer() : base(GUI_SMARTOBJECT_NAME)
    {
    }
}
