/*
 * A short-lived effect object that destroys its own GameObject when onAnimationFinished is called.
 */
using UnityEngine;
using DG.Tweening;

public class CellAppear : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		
	}

	public void onAnimationFinished()
	{
		Destroy(this.gameObject);
	}
}
