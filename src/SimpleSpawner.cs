/*
 * Spawns a zombie prefab above each left click that hits the World layer, parents every spawn
 * under one empty object made at startup, and sends each spawned KidController to the shared
 * target.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SimpleSpawner : MonoBehaviour
{

    public GameObject zombiePrefab;
    public GameObject tidePodTarget;
    GameObject zombieParent;
    // Use this for initialization
    void Start()
    {
        if (zombiePrefab == null || tidePodTarget == null)
        {
            gameObject.SetActive(false);
        }

        zombieParent = new GameObject();
        zombieParent.name = "Zombies";
    }

    // Update is called once per frame
    void Update()
    {

        RaycastHit hit;
        // The ray reaches at most 100 units, so clicks on ground farther away spawn nothing.
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, LayerMask.GetMask("World")))
        {
            // The spawn point is 2 units above the clicked surface point.
            GameObject zombie = Instantiate(zombiePrefab, hit.point + (Vector3.up * 2f), Quaternion.identity, zombieParent.transform);
            KidController kc = zombie.GetComponent<KidController>();
            kc.destination = tidePodTarget.transform;
        }
    }
}
