using UnityEngine;

namespace Perception
{
    /// <summary>
    /// A cheat-menu window; opening it shows it and lets the window fill itself.
    /// </summary>
    public class FloatingWindow : MonoBehaviour
    {
        public void Open()
        {
            gameObject.SetActive(true);
            HandleOpening();
        }

        protected virtual void HandleOpening()
        {
        }
    }
}
