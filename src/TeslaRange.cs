/*
 * Moves the shared projector onto this object while the mouse hovers its collider.
 */
using UnityEngine;

public class TeslaRange : MonoBehaviour
{
    public void OnMouseOver()
    {
        Debug.Log("Mouseover");
        ProjectorManager.instance.MoveProjector(this.transform.position);
    }
	public void Update () {
	}
	
}
