// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): keeps the current one and the selected object; no input events.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }
    }
}
