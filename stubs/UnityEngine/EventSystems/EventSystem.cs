// Unity stand-in: UnityEngine.EventSystems.EventSystem; the last one to wake is current and keeps the selected object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Unlike Unity, this sends no select or deselect events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        private void Awake()
        {
            current = this;
        }
    }
}
