/*
 * Makes and keeps the game's screens by name under one UI root, a root object of its own kept across scene
 * loads, which has the UI camera. AddGUI instantiates the GUI prefab of
 * that name from ResourceManager (keep: the prefab stays in the GUI cache) and hands back its T
 * component, adding one to a prefab that has none; layer is added to the depth of its panels.
 * Initialize initializes the screens added since the last call. A right click calls the
 * onCloseButtonClick of every screen shown at that moment.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    public class GUIManager
    {
        private Transform m_Root;
        private Dictionary<string, MonoBehaviour> m_GUIs = new Dictionary<string, MonoBehaviour>();
        private List<BaseGUI> m_NewGUIs = new List<BaseGUI>();

        public GUIManager()
        {
            m_Root = new GameObject("UI Root").transform;
            Object.DontDestroyOnLoad(m_Root.gameObject);
            new GameObject("Camera").AddComponent<Camera>().transform.SetParent(m_Root, false);
        }

        public T AddGUI<T>(string name) where T : MonoBehaviour
        {
            return AddGUI<T>(name, 0, false);
        }

        public T AddGUI<T>(string name, int layer, bool keep) where T : MonoBehaviour
        {
            MonoBehaviour gui = GetGUI(name);
            if (gui != null)
                return gui as T;

            GameObject go = Object.Instantiate(ResourceManager.Instance.GetGUI(name, keep)) as GameObject;
            go.transform.SetParent(m_Root, false);

            T component = go.GetComponent<T>();

            foreach (UIPanel panel in go.GetComponentsInChildren<UIPanel>(true))
                panel.depth += layer;

            m_GUIs[name] = component;
            if (component is BaseGUI)
                m_NewGUIs.Add(component as BaseGUI);

            return component;
        }

        public void Initialize()
        {
            List<BaseGUI> guis = m_NewGUIs;
            m_NewGUIs = new List<BaseGUI>();

            foreach (BaseGUI gui in guis)
            {
                if (gui != null)
                    gui.Initialize();
            }
        }

        public MonoBehaviour GetGUI(string name)
        {
            MonoBehaviour gui;
            m_GUIs.TryGetValue(name, out gui);
            return gui;
        }

        public void DeleteGUI(string name)
        {
            MonoBehaviour gui = GetGUI(name);
            m_GUIs.Remove(name);

            if (gui != null)
                Object.Destroy(gui.gameObject);
        }

        internal void Update()
        {
            if (!Input.GetMouseButtonUp(1))
                return;

            List<BaseGUI.CloseButtonClick> handlers = new List<BaseGUI.CloseButtonClick>();
            foreach (MonoBehaviour gui in m_GUIs.Values)
            {
                BaseGUI baseGUI = gui as BaseGUI;
                if (baseGUI != null && baseGUI.onCloseButtonClick != null && baseGUI.IsVisible())
                    handlers.Add(baseGUI.onCloseButtonClick);
            }

            foreach (BaseGUI.CloseButtonClick handler in handlers)
                handler();
        }
    }
}
