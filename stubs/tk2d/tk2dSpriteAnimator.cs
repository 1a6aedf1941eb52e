// Stand-in for 2D Toolkit (tk2d): a sprite animator. No frames are drawn: a clip that is played runs to its end on the next update.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	string playingClip;

	public void Play(string name)
	{
		playingClip = name;
	}

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
		// The clip ends at once.
		playingClip = null;
	}
}
