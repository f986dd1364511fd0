/*
 * One state of the game. GameStateService begins, suspends, resumes and ends it as the state stack
 * changes; the application updates every state on the stack every frame, bottom first. isPlaying is
 * true while the state is begun and not suspended.
 */
namespace GameFramework
{
    public class GameState
    {
        public string name;

        public bool isPlaying { get; internal set; }

        public GameState(string name)
        {
            this.name = name;
        }

        public virtual void begin() { }

        public virtual void end() { }

        public virtual void suspend() { }

        public virtual void resume() { }

        public virtual void update() { }
    }
}
