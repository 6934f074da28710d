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
                // A source destroyed since Start is skipped; one playing only one-shots has no clip.
                if (source != null && source.isPlaying)
                {
                    Debug.Log(source.name + " is playing " + (source.clip != null ? source.clip.name : "one-shot sounds"));
                }
            }

            Debug.Log("---------------------------");
            Debug.Break();
        }
    }
}
