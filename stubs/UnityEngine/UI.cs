// Stand-in for Unity's UI (UnityEngine.UI), scenes (UnityEngine.SceneManagement) and selection (UnityEngine.EventSystems).
namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public void Select() {
            EventSystem.current.currentSelectedGameObject = gameObject;
        }
    }

    public class Button : Selectable
    {
    }

    public class Dropdown : Selectable
    {
        public int value;
    }

    public class InputField : Selectable
    {
        private string value = "";

        // The Text that shows what is typed, a child of the field.
        public Text textComponent;

        public string text {
            get { return value; }
            set {
                this.value = value;
                if (textComponent != null) {
                    textComponent.text = value;
                }
            }
        }

        public bool isFocused {
            get { return EventSystem.current.currentSelectedGameObject == gameObject; }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene activeScene;

        public static Scene GetActiveScene() {
            return activeScene;
        }

        // No scene is written: loading one names it active, and the objects of the scene before it leave the physics.
        public static void LoadScene(string sceneName) {
            activeScene = new Scene { name = sceneName };
            Physics.Clear();
        }
    }
}
