/*
 * The registry of game states by name and the stack of running ones. Pushing suspends the top and
 * begins the new state; popping ends the top and resumes the one below; replacing pops the top, then
 * pushes the new state; changing ends every state on the stack, top
 * first, and begins the new one. A name that is not registered is logged as an error and changes
 * nothing. Each frame every state on the stack is updated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    public class GameStateService
    {
        private Dictionary<string, GameState> m_States = new Dictionary<string, GameState>();
        private List<GameState> m_Stack = new List<GameState>();

        public void addState(GameState state)
        {
            m_States[state.name] = state;
        }

        public GameState getState(string name)
        {
            GameState state;
            m_States.TryGetValue(name, out state);
            return state;
        }

        // Updates every state on the stack, bottom first; a suspended state still runs its update and
        // checks isPlaying itself. A state that an earlier update took off the stack is skipped.
        public void update()
        {
            foreach (GameState state in m_Stack.ToArray())
                if (m_Stack.Contains(state))
                    state.update();
        }

        public GameState getCurrentState()
        {
            return m_Stack.Count > 0 ? m_Stack[m_Stack.Count - 1] : null;
        }

        public void changeState(string name)
        {
            GameState state = findState(name);
            if (state == null)
                return;

            while (m_Stack.Count > 0)
                endTop();

            beginState(state);
        }

        public void pushState(string name)
        {
            GameState state = findState(name);
            if (state == null)
                return;

            GameState top = getCurrentState();
            if (top != null)
            {
                top.isPlaying = false;
                top.suspend();
            }

            beginState(state);
        }

        public void popState()
        {
            if (m_Stack.Count == 0)
                return;

            endTop();

            GameState top = getCurrentState();
            if (top != null)
            {
                top.isPlaying = true;
                top.resume();
            }
        }

        public void replaceState(string name)
        {
            GameState state = findState(name);
            if (state == null)
                return;

            popState();
            pushState(name);
        }

        private GameState findState(string name)
        {
            GameState state = getState(name);
            if (state == null)
                Debug.LogError("GameState not found: " + name);
            return state;
        }

        private void beginState(GameState state)
        {
            m_Stack.Add(state);
            state.isPlaying = true;
            state.begin();
        }

        private void endTop()
        {
            GameState top = m_Stack[m_Stack.Count - 1];
            m_Stack.RemoveAt(m_Stack.Count - 1);
            top.isPlaying = false;
            top.end();
        }
    }
}
