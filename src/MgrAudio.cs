using UnityEngine;
using System.Collections.Generic;

//Plays each sound on a child object named after it
public class MgrAudio : MonoBehaviour
{
    Dictionary<string, AudioSource> m_Sources = new Dictionary<string, AudioSource>();

    //One source per name, started again on each call
    public AudioSource Play(string name, bool loop = false, float volume = 1f, float pitch = 1f)
    {
        AudioSource source;
        if (!m_Sources.TryGetValue(name, out source) || source == null)
        {
            source = Create(name);
            m_Sources[name] = source;
        }
        return Begin(source, loop, volume, pitch);
    }

    public AudioSource Play(string name, float volume)
    {
        return Play(name, false, volume);
    }

    //A new source each call, so the same sound can overlap
    public AudioSource MultPlay(string name, float volume = 1f, float pitch = 1f)
    {
        AudioSource source = Begin(Create(name), false, volume, pitch);
        //Without a clip it stays until Stop or DestroyAudio
        if (source.clip != null)
            Destroy(source.gameObject, source.clip.length);
        return source;
    }

    public void RandomPlay(params string[] names)
    {
        Play(names[Random.Range(0, names.Length)]);
    }

    //Stops every source of that name
    public void Stop(string name)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name == name)
                child.GetComponent<AudioSource>().Stop();
        }
    }

    public void DestroyAudio(string name, float delay)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name == name)
                Destroy(child.gameObject, delay);
        }
    }

    //The clip is null when the art is missing
    AudioSource Create(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = transform;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("Sound/" + name);
        return source;
    }

    AudioSource Begin(AudioSource source, bool loop, float volume, float pitch)
    {
        source.loop = loop;
        source.volume = volume;
        source.pitch = pitch;
        source.time = 0;
        source.Play();
        return source;
    }
}
