/*
 * The base of the screens that GUIManager initializes. onCloseButtonClick is called when the player
 * cancels with the right mouse button while the screen is shown.
 */
using UnityEngine;

namespace GameFramework
{
    public class BaseGUI : MonoBehaviour
    {
        public delegate void CloseButtonClick();

        public CloseButtonClick onCloseButtonClick;

        public virtual void Initialize()
        {
        }

        public bool IsVisible()
        {
            return gameObject.activeSelf;
        }
    }
}
