/*
 * A game state that belongs to a scene: it keeps the scene's name and the application it runs in.
 */
using System.Collections.Generic;

namespace GameFramework
{
    public abstract class SceneState : GameState
    {
        protected GameApplication application;

        private string sceneName;

        public SceneState(string name, string sceneName, GameApplication gameApplication)
            : base(name)
        {
            this.sceneName = sceneName;
            application = gameApplication;
        }

        public string getSceneName()
        {
            return sceneName;
        }

        protected abstract List<string> getRequireMusics();
    }
}
