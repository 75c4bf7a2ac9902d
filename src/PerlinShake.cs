using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the object it is on (the main camera) with Perlin noise. The shake keeps full strength for the first half,
/// fades out over the second, and leaves the camera where it would be without it.
/// </summary>
public class PerlinShake : MonoBehaviour {

	// Shakes for duration seconds; speed is how fast the noise changes, magnitude how far it moves.
	public void PlayShake(float duration, float speed, float magnitude) {
		StartCoroutine(Shake(duration, speed, magnitude));
	}

	IEnumerator Shake(float duration, float speed, float magnitude) {
		float elapsed = 0.0f;
		Vector3 offset = Vector3.zero;

		// Each shake starts at a random point of the noise.
		float randomStart = Random.Range(-1000.0f, 1000.0f);

		while (elapsed < duration) {
			elapsed += Time.deltaTime;

			float percentComplete = elapsed / duration;
			float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);
			float alpha = randomStart + speed * percentComplete;

			// Noise in -1..1 on each axis.
			float x = Mathf.PerlinNoise(alpha, 0.0f) * 2.0f - 1.0f;
			float y = Mathf.PerlinNoise(0.0f, alpha) * 2.0f - 1.0f;
			Vector3 newOffset = new Vector3(x, y, 0.0f) * magnitude * damper;

			// Only the shake's own offset is swapped, so a camera following a unit keeps following it.
			transform.position = transform.position + newOffset - offset;
			offset = newOffset;
			yield return null;
		}

		transform.position = transform.position - offset;
	}
}
