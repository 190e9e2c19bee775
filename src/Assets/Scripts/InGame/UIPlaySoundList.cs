using System.Collections.Generic;
using UnityEngine;

// The sounds of a screen: the UIPlaySound of its direct children, in order, played by index.
public class UIPlaySoundList : MonoBehaviour
{
	public void Play(int index, bool loop = false)
	{
		List<UIPlaySound> sounds = new List<UIPlaySound>();
		for (int i = 0; i < transform.childCount; i++)
		{
			UIPlaySound sound = transform.GetChild(i).GetComponent<UIPlaySound>();
			if (sound != null)
				sounds.Add(sound);
		}
		if (index < 0 || index >= sounds.Count)
		{
			Debug.LogWarning(name + ": no sound " + index);
			return;
		}
		sounds[index].Play();
	}

	// no sound is kept playing (a play is a single sound)
	public void Stop()
	{
	}
}
