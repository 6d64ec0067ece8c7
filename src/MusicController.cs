/*
 * Keeps one music object alive across scene loads. It starts its AudioSource on the first Awake
 * and moves to the main camera's position every frame. A later copy destroys its own GameObject in
 * Awake, so a scene change neither restarts the music nor plays it twice.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    private static MusicController instance = null;
    private AudioSource aSource;

    public void Awake()
    {
        if (instance == null)
            instance = this;
        else if(instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        aSource = GetComponent<AudioSource>();

        StartMusic();
    }

    // Move the object to the position of the camera on all axis
    public void LateUpdate()
    {
        transform.position = Camera.main.transform.position;
        
    }

    public void StartMusic()
    {
        aSource.Play();
    }

}
