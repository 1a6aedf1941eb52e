// Stand-in for 2D Toolkit (tk2d): the legacy animated sprite. No frames are drawn: a played clip runs to its end on the next frame.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public bool playAutomatically;
	bool playing;

	void Start()
	{
		if (playAutomatically)
			Play(0f);
	}

	void LateUpdate()
	{
		// The clip ends at once.
		playing = false;
	}

	public void Play(float clipStartTime)
	{
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}
}
