// Unity stand-in: UnityEngine.EventSystems.EventSystem; the stand-in game makes none, so current stays null and nothing is selected.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; }

        public void SetSelectedGameObject(GameObject selected)
        {
        }
    }
}
