/*
 * Static helpers that read and set the current EventSystem selection.
 */
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Utilities
    {
        public static bool GetSelectedGameObject(out GameObject gameObject)
        {
            gameObject = null;
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                gameObject = EventSystem.current.currentSelectedGameObject;
                return true;
            }

            return false;
        }

        public static void SetSelectedGameObject(GameObject gameObject)
        {
            // Clearing first means that reselecting the current object still deselects and selects
            // it again, since setting the same object otherwise does nothing.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
