/*
 * Destroys its own game object whenever AnimationComplete is called.
 */
using UnityEngine;
using DG.Tweening;

public class TGBlockDisappear : MonoBehaviour
{
	public void AnimationComplete()
	{
		GameObject.Destroy(this.gameObject);
	}
}
