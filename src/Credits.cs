/*
 * Scrolls a credits object upward at scrollSpeed units per second while scrolling is set. Each
 * start returns the object to the position it had at Start, and stopping leaves it where it is.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

    public GameObject credits;
    public float scrollSpeed;
    public bool scrolling;
    Vector3 pos;

    public void Start()
    {
        pos = credits.transform.position;
    }

    public void StartCredits() {
        // Repeated start calls during a scroll are ignored, so the scroll is not reset partway.
        if (!scrolling)
        {
            Debug.Log("Starting Credits");
            credits.transform.position = pos;
            scrolling = true;
        }
    }
    public void StopCredits() {
        if (scrolling)
        {
            Debug.Log("Stop Credits");
            scrolling = false;
            
        }
    }

    public void Update() {
        if (scrolling) {
            credits.transform.position += Vector3.up * Time.deltaTime * scrollSpeed;
        }
    }
}
