/*
 * The game's root behaviour. It lives across scene loads, calls initialize() once when the engine
 * starts it, and each frame updates the states on its state stack and lets its GUI manager
 * read the cancel click. The state methods pass through to gameStateService; ChangeState does the
 * change on the next frame.
 */
using System.Collections;
using UnityEngine;

namespace GameFramework
{
    public class GameApplication : MonoBehaviour
    {
        protected static GameApplication _instance;

        public static GameApplication instance
        {
            get { return _instance; }
        }

        public readonly GameStateService gameStateService = new GameStateService();

        public GUIManager guiManager { get; private set; }

        private void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            guiManager = new GUIManager();
        }

        private void Start()
        {
            initialize();
        }

        protected virtual void initialize()
        {
        }

        public virtual void Update()
        {
            gameStateService.update();

            guiManager.Update();
        }

        public void AddGameState(GameState state)
        {
            gameStateService.addState(state);
        }

        public GameState GetGameStateByName(string name)
        {
            return gameStateService.getState(name);
        }

        public GameState GetCurrentGameState()
        {
            return gameStateService.getCurrentState();
        }

        public void PushState(string name)
        {
            gameStateService.pushState(name);
        }

        public void PopState()
        {
            gameStateService.popState();
        }

        public void PushStateAndPopLastState(string name)
        {
            gameStateService.replaceState(name);
        }

        public IEnumerator ChangeState(string name)
        {
            yield return null;

            gameStateService.changeState(name);
        }
    }
}
