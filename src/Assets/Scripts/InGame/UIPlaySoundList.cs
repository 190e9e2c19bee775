using System.Collections.Generic;
using UnityEngine;

// The sounds of a screen: the UIPlaySound of its direct children, in order, played by index.
public class UIPlaySoundList : MonoBehaviour
{
	private int m_loopIndex = -1;

	// the sound kept playing (-1: none)
	public int LoopIndex { get { return m_loopIndex; } }

	public void Play(int index, bool loop = false)
	{
		Stop();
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
		if (loop)
			m_loopIndex = index;
	}

	public void Stop()
	{
		m_loopIndex = -1;
	}
}
