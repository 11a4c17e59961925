/*
 * Builds the Launch scene by hand: a GameManager object and a Canvas that carries LaunchController
 * and InputController, with the child objects those controllers read. The constructor fills the
 * controllers' fields with these objects. Run then sends the lifecycle messages of one frame in a
 * fixed order. Both controllers are handed the same ID and Token fields, so text typed into one
 * field is seen by both.
 */
using UnityEngine;
using UnityEngine.UI;

// Unity's part for the Launch scene: its objects, and the messages of its first frame.
public class LaunchScene
{
    public readonly GameObject canvas = new GameObject("Canvas");
    public readonly GameObject managerObject = new GameObject("GameManager");
    public readonly LaunchController launch;
    public readonly InputController input;

    /// <summary>
    /// GameManager is added first, but only the SendMessage order in Run decides which of the two
    /// roots wakes first.
    /// </summary>
    public LaunchScene() {
        managerObject.AddComponent<GameManager>();
        launch = canvas.AddComponent<LaunchController>();
        input = canvas.AddComponent<InputController>();

        launch.validation = Child("Validation", canvas);
        // Field also gives each input field a Text child, so a value set on the field shows under
        // that child in the printed tree.
        launch.idInputfield = Field("ID", launch.validation);
        launch.tokenInputfield = Field("Token", launch.validation);
        launch.resolution = Child("Resolution", canvas);
        Child("Dropdown", launch.resolution).AddComponent<Dropdown>();
        launch.messageBox = Child("MessageBox", canvas);
        Child("Text", launch.messageBox).AddComponent<Text>();
        launch.enterButton = Button("Enter");
        launch.retryButton = Button("Retry");

        // These are the same InputField objects the launch controller holds, not copies.
        // InputController gets the Button component itself, while LaunchController keeps the whole
        // GameObject.
        input.idInputfield = launch.idInputfield;
        input.tokenInputfield = launch.tokenInputfield;
        input.enterButton = launch.enterButton.GetComponent<Button>();
    }

    // Awake to each, then Start (GameManager first), then one Update.
    public void Run() {
        // SendMessage skips objects that are not active in the hierarchy. A root deactivated
        // during Awake therefore gets neither Start nor Update. Only the canvas gets Update.
        managerObject.SendMessage("Awake");
        canvas.SendMessage("Awake");
        managerObject.SendMessage("Start");
        canvas.SendMessage("Start");
        canvas.SendMessage("Update");
    }

    public static GameObject Child(string name, GameObject parent) {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private InputField Field(string name, GameObject parent) {
        InputField field = Child(name, parent).AddComponent<InputField>();
        field.textComponent = Child("Text", field.gameObject).AddComponent<Text>();
        return field;
    }

    private GameObject Button(string label) {
        // For example, "Enter" gives an "EnterButton" under the canvas, with a Text child reading
        // "Enter".
        GameObject button = Child(label + "Button", canvas);
        button.AddComponent<Button>();
        Child("Text", button).AddComponent<Text>().text = label;
        return button;
    }
}
