/*
 * Runs the Inspector-assigned event each time this object's collider receives a mouse press.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClickTrigger : MonoBehaviour {

  public UnityEvent callback;

  public void OnMouseDown () {
    callback.Invoke();
  }
}
