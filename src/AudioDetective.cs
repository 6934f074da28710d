using UnityEngine;

/// <summary>
/// Debug tool: pressing A logs every playing AudioSource found at Start, then pauses the editor.
/// </summary>
public class AudioDetective : MonoBehaviour
{
    private AudioSource[] sources;

    void Start()
    {
        // Only sources existing at Start are captured; later ones are never logged.
        sources = FindObjectsOfType<AudioSource>();
    }

    void Update()
    {
        if( Input.GetKeyUp(KeyCode.A))
        {
            foreach( AudioSource source in sources)
            {
                if (source.isPlaying)
                {
                    Debug.Log(source.name + " is playing " + source.clip.name);
                }
            }

            Debug.Log("---------------------------");
            Debug.Break();
        }
    }
}
