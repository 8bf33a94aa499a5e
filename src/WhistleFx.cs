/*
 * Expands four particle systems outward from the object along +z, -z, +x and -x. Play resets them
 * to 0.4 from the centre at scale 0.33, starts them and sets the goal at the given size plus one.
 * Update then eases each system toward that distance, grows its scale with the forward system's
 * distance and shrinks the particle start size to match. It stops all four once the forward system
 * is within 0.1 of the goal.
 */
using UnityEngine;

public class WhistleFx : MonoBehaviour
{
	public ParticleSystem 	forwardFx;
	public ParticleSystem 	backwardFx;
	public ParticleSystem	rightFx;
	public ParticleSystem	leftFx;

	private Vector3 	forwardVelocity;
	private Vector3 	backwardVelocity;
	private Vector3		rightVelocity;
	private Vector3		leftVelocity;
	private	float		destSize;
	private bool		playing;

	public float		smoothTime = 1.0f;

	public void Play(float _size)
	{
		Reset();
		// For example, Play(2) targets 3 units, and Update stops the systems once forward z
		// reaches 2.9.
		destSize = _size + 1.0f;
		forwardFx.Play();
		backwardFx.Play();
		rightFx.Play();
		leftFx.Play();
		playing = true;
	}
	public void Reset()
	{
		forwardFx.Stop();
		backwardFx.Stop();
		rightFx.Stop();
		leftFx.Stop();
		forwardFx.transform.localPosition = new Vector3(0.0f, 0.0f, 0.4f);
		forwardFx.transform.localScale = new Vector3(0.33f, 0.33f, 0.33f);
		backwardFx.transform.localPosition = new Vector3(0.0f, 0.0f, -0.4f);
		backwardFx.transform.localScale = new Vector3(0.33f, 0.33f, 0.33f);
		rightFx.transform.localPosition = new Vector3(0.4f, 0.0f, 0.0f);
		rightFx.transform.localScale = new Vector3(0.33f, 0.33f, 0.33f);
		leftFx.transform.localPosition = new Vector3(-0.4f, 0.0f, 0.0f);
		leftFx.transform.localScale = new Vector3(0.33f, 0.33f, 0.33f);
		playing = false;
	}
	public void Update()
	{
		if (playing)
		{
			// Only the forward system is tested; the others start at the same distance with the
			// same target and smoothing, so they move alike. playing stays true, so this check
			// repeats each frame.
			if (forwardFx.transform.localPosition.z >= destSize - 0.1f)
			{
				forwardFx.Stop();
				backwardFx.Stop();
				rightFx.Stop();
				leftFx.Stop();
				
				return;
			}

			Vector3 curVec = forwardFx.transform.localPosition;
			// The smooth time passed to SmoothDamp is Time.deltaTime * smoothTime, so it changes
			// with the frame rate.
			curVec = Vector3.SmoothDamp(curVec, new Vector3(0.0f, 0.0f, destSize), ref forwardVelocity, Time.deltaTime * smoothTime);
			forwardFx.transform.localPosition = curVec;
			// The scale grows with the distance while the start size shrinks in proportion. At z =
			// 1 the scale is 1 and the start size 0.05; at z = 2.5 the scale is 2.5 and the start
			// size 0.02.
			float zoomScale = 1.0f * Mathf.Abs(curVec.z);
			float particleSize = 0.05f / zoomScale;
			forwardFx.transform.localScale = new Vector3(zoomScale, zoomScale, zoomScale);
			forwardFx.startSize = particleSize;

			curVec = backwardFx.transform.localPosition;
			curVec = Vector3.SmoothDamp(curVec, new Vector3(0.0f, 0.0f, -destSize), ref backwardVelocity, Time.deltaTime * smoothTime);
			backwardFx.transform.localPosition = curVec;
			// The forward system's zoomScale and particleSize are reused for the other three
			// systems.
			backwardFx.transform.localScale = new Vector3(zoomScale, zoomScale, zoomScale);
			backwardFx.startSize = particleSize;

			curVec = rightFx.transform.localPosition;
			curVec = Vector3.SmoothDamp(curVec, new Vector3(destSize, 0.0f, 0.0f), ref rightVelocity, Time.deltaTime * smoothTime);
			rightFx.transform.localPosition = curVec;
			rightFx.transform.localScale = new Vector3(zoomScale, zoomScale, zoomScale);
			rightFx.startSize = particleSize;

			curVec = leftFx.transform.localPosition;
			curVec = Vector3.SmoothDamp(curVec, new Vector3(-destSize, 0.0f, 0.0f), ref leftVelocity, Time.deltaTime * smoothTime);
			leftFx.transform.localPosition = curVec;
			leftFx.transform.localScale = new Vector3(zoomScale, zoomScale, zoomScale);
			leftFx.startSize = particleSize;
		}
	}

}
