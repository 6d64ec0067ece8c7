/*
 * Shows a confirmation canvas with a message and keeps the event the caller supplied. A positive
 * Response runs that event, and a negative one only hides the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Assurance : MonoBehaviour {

	public Canvas assuranceCanvas;
	public Text message;
	UnityEvent callback;

	// Use this for initialization
	void Start () {
    assuranceCanvas.enabled = false;
  }

  public void Request (UnityEvent cb, string m) {
    assuranceCanvas.enabled = true;
    callback = cb;
    message.text = m;
  }

  public void Response (bool res) {
    if (res) {
      // Request must have been called first, because callback starts null. The canvas stays
      // visible here; hiding it is left to the callback or to Reset.
      callback.Invoke();
    } else {
      assuranceCanvas.enabled = false;
    }
  }

  public void Reset () {
    callback = null;
    message.text = string.Empty;
    assuranceCanvas.enabled = false;
  }
}
