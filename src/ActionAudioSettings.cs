/*
 * A serializable holder for one ActionAudio; PlayActionAudio does nothing when Data is null.
 */
using System;

[Serializable]
public class ActionAudioSettings
{
	public ActionAudio Data;
}
