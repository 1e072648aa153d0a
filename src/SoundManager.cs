/*
 * Plays named clips by spawning a short-lived AudioSource object for each play, with an optional
 * cap on how many copies of one clip can sound at once. Each play looks up the clip by name in
 * audioClips, sets up the spawned source, and destroys it once the clip's length has passed.
 * Capped plays are tracked per clip name so that later calls can count the copies still alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public List<AudioClip> audioClips;
    public GameObject sourcePrefab;

    Dictionary<string, List<AudioSource>> accessParallelSounds = new Dictionary<string, List<AudioSource>>();

    void Awake()
    {
        instance = this;
    }

    void Update()
    {

    }
    
    
    /// <summary>
    /// A maxParallel of zero or below means no cap, and such plays are not tracked.
    /// </summary>
    public void PlaySound(string audioClip, float volume = 1f, int maxParallel = -1)
    {


        if (maxParallel > 0 && accessParallelSounds.ContainsKey(audioClip)) // Verificando restrições
        {
            for (int j = 0; j < accessParallelSounds[audioClip].Count; j++) // Verificando se uma das instâncias já foi removida
            {
                // Destroyed sources compare equal to null in Unity, so entries whose objects are
                // gone are pruned; j-- keeps the loop from skipping the item that shifts into slot
                // j.
                if (accessParallelSounds[audioClip][j] == null)
                {
                    accessParallelSounds[audioClip].RemoveAt(j);
                    j--;
                }
            }

            // With maxParallel 2 and two live copies, the call returns without playing.
            if (accessParallelSounds[audioClip].Count >= maxParallel)
            {
                return;
            }
        }

        // If no clip matches the name, nothing plays and nothing is tracked.
        foreach (AudioClip sound in audioClips)
        {
            if (sound.name == audioClip)
            {
                print(audioClip);
                var sourceObject = Instantiate(sourcePrefab) as GameObject;
                sourceObject.GetComponent<AudioSource>().clip = sound;
                sourceObject.GetComponent<AudioSource>().Play();
                sourceObject.GetComponent<AudioSource>().volume = volume;

                if (maxParallel > 0)
                {
                    if (accessParallelSounds.ContainsKey(audioClip))
                    {
                        accessParallelSounds[audioClip].Add(sourceObject.GetComponent<AudioSource>());
                    }
                    else
                    {
                        accessParallelSounds.Add(audioClip, new List<AudioSource>() { sourceObject.GetComponent<AudioSource>() });
                    }
                }

                // The source object is destroyed once the clip's length has passed.
                Destroy(sourceObject, sourceObject.GetComponent<AudioSource>().clip.length);

                break;
            }
        }
    }

}
