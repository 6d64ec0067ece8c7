/*
 * Moves a Projector to follow the object under the mouse. Each frame it casts a ray from the main
 * camera through the mouse position, up to 100 units, against the "Hover" layer. On a hit it
 * enables the projector and places this object above the hit object; otherwise it disables the
 * projector. The static instance field holds the first manager, and later ones destroy their
 * GameObject.
 */
using UnityEngine;

public class ProjectorManager : MonoBehaviour
{
    public static ProjectorManager instance;
    Projector proj;

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }

        proj = instance.GetComponent<Projector>();
    }

    public void MoveProjector(Vector3 pos)
    {
        // The height is fixed at 10 and only x and z follow the target, e.g. (3, 0, 7) becomes (3,
        // 10, 7).
        pos.y = 10f;
        transform.position = pos;
    }

    public void Update()
    {
        Vector2 mousePos = Input.mousePosition;

        RaycastHit hit;
        if(Physics.Raycast(Camera.main.ScreenPointToRay(mousePos), out hit, 100f, LayerMask.GetMask("Hover")))
        {
            proj.enabled = true;
            MoveProjector(hit.collider.gameObject.transform.position);
        }
        else
        {
            proj.enabled = false;
        }        
    }
}
