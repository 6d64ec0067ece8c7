/*
 * Spins a Rigidbody about its local X axis with the arrow keys. It also feeds a value derived from
 * its angular velocity to a renderer's material property.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
	public float acceleration;

    public Renderer motionVectorRenderer;

    private static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raising the angular speed cap to 100 lets torque keep adding spin; the amount below
        // divides by the same 100.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey (KeyCode.UpArrow)) {
			m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0, 0), ForceMode.Acceleration);
		} else if (Input.GetKey (KeyCode.DownArrow)) {
			m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0, 0), ForceMode.Acceleration);
		}

        // For example, an angular velocity x of -20 gives 0.2, inside the clamp. A value of -50
        // gives 0.5, which is clamped to 0.25.
        var amount = (-m_Rigidbody.angularVelocity.x / 100f);

        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
        }
    }
}
