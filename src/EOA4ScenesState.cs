/*
 * Base for this game's scene states: it exposes the application cast to EOA4Application and adds a
 * PopState helper that does nothing when that cast yields null.
 */
using System.Collections.Generic;
using GameFramework;

public abstract class EOA4ScenesState : SceneState
{
    public EOA4ScenesState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    protected EOA4Application gameApplication
    {
        get { return application as EOA4Application; }
    }


    protected override List<string> getRequireMusics()
    {
        return null;
    }
	
	//用这个来 call 回 pop state
	public void PopState()
	{
		if (null != gameApplication)
			gameApplication.PopState();
	}
	
}
