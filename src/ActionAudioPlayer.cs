using UnityEngine;

public static class ActionAudioPlayer
{
	// The door's shape: clip number index of audio on source, after delay seconds.
	public static void PlayActionAudio(AudioSource source, ActionAudio audio, float delay, int index)
	{
		if (audio == null)
			return;
		source.clip = audio.clips[index];
		source.PlayDelayed(delay);
	}

	// The actors' shape: the settings' clip (the one named tag, if any) on the owner's AudioSource.
	// Actions without a sound pass null settings.
	public static void PlayActionAudio(MonoBehaviour owner, ActionAudioSettings settings, string tag = null)
	{
		if (settings == null || settings.Data == null)
			return;
		var source = owner.GetComponent<AudioSource>();
		source.clip = settings.Data.GetClip(tag);
		source.Play();
	}

	public static void StopActionAudio(MonoBehaviour owner)
	{
		owner.GetComponent<AudioSource>().Stop();
	}
}
