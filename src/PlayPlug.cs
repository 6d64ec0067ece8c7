using UnityEngine;

[RequireComponent(typeof(RopeAttachPoint))]
public class PlayPlug : MonoBehaviour
{
    public float power;
    RopeAttachPoint me;
    public UnityEngine.Events.UnityEvent callback;

    // Start is called before the first frame update
    void Start()
    {
        me = GetComponent<RopeAttachPoint>();
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var item in me.GetConnections())
        {
            Generator gen = item.GetComponent<Generator>();
            if (gen != null)
            {
                if (gen.power > 2f)
                {
                    gen.power -= 2f;
                    // Fires once per qualifying generator per frame, so several generators give
                    // several calls.
                    callback.Invoke();
                }
            }
        }
    }
}
