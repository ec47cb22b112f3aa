/*
 * Scales a button to 1.2 times its Awake scale while it is pressed, then back down either at once
 * or by a coroutine over about 0.1 s. The running coroutine is held in scaling, so each call stops
 * it first and the two calls never fight over the scale.
 */
using System.Collections;
using UnityEngine;

public class ButtonAnimation : MonoBehaviour {

	Vector3 startScale;
	Coroutine scaling;

	void Awake () {
		startScale = transform.localScale;
	}

	// Pressed look
	public void ScaleUp () {
		if (scaling != null) {
			StopCoroutine (scaling);
			scaling = null;
		}
		transform.localScale = startScale * 1.2f;
	}

	// Back to its own scale, at once or over about 0.1 s
	public void ScaleDown (bool instantly, bool playSound) {
		if (scaling != null) {
			StopCoroutine (scaling);
			scaling = null;
		}
		// A coroutine cannot run on an inactive object, so that case snaps back at once.
		if (instantly || !gameObject.activeInHierarchy) {
			transform.localScale = startScale;
		} else {
			scaling = StartCoroutine (ScaleDownSmooth ());
		}
		if (playSound) {
			SoundEffectsController.Play_By_Name_Delayed ("Button - Click", true);
		}
	}

	IEnumerator ScaleDownSmooth () {
		Vector3 from = transform.localScale;
		for (float t = 0f; t < 0.1f; t += Time.deltaTime) {
			transform.localScale = Vector3.Lerp (from, startScale, t / 0.1f);
			yield return null;
		}
		transform.localScale = startScale;
		scaling = null;
	}
}
