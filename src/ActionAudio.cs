using UnityEngine;

// The clips of one action's sound; a variant is picked by index or by its clip name (a voice tag).
public class ActionAudio : ScriptableObject
{
	public AudioClip[] clips = new AudioClip[0];

	public AudioClip GetClip(string tag)
	{
		foreach (AudioClip clip in clips)
		{
			if (clip.name == tag)
				return clip;
		}
		return clips[0];
	}
}
