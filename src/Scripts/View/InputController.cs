/*
 * On each Tab press, moves focus from the ID field to the token field to the enter button, and
 * from anywhere else back to the ID field.
 */
using UnityEngine.UI;
using UnityEngine;

public class InputController : MonoBehaviour
{
	public InputField idInputfield;
	public InputField tokenInputfield;
	public Button enterButton;

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Tab)) {
			if (idInputfield.isFocused) {
				tokenInputfield.Select();
			} else if (tokenInputfield.isFocused) {
				enterButton.Select();
			} else {
				idInputfield.Select();
			}
		}
	}
}
