/*
 * Each frame, writes a brightness factor to the material's _Mul property: 1, minus a clamped and
 * scaled sum of three sines for drops, minus a smaller unclamped sum for wiggle.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class lightWiggle : MonoBehaviour {
	
	public Renderer	myRenderer;
	public float l;
	
	[Range(0,10)]
	public float WiggleSpeed = 1;	
	[Range(0,1)]
	public float WiggleIntensity = 1;	
	[Range(0,10)]
	public float dropsSpeed = 1;	
	[Range(-2,2)]
	public float dropsAmount = 1;	
	[Range(0,1)]
	public float dropsIntensity = 1;	

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		l = 1;
		//flickers
		l -=  Mathf.Clamp01((Mathf.Sin(Time.time * dropsSpeed * 4.37f) + Mathf.Sin(Time.time * dropsSpeed * 7.89f) + Mathf.Sin(Time.time * dropsSpeed * 9.13f) + dropsAmount))*dropsIntensity;
		//wiggles
		l -= (Mathf.Sin(Time.time * WiggleSpeed * 4.37f) + Mathf.Sin(Time.time * WiggleSpeed * 7.89f) + Mathf.Sin(Time.time * WiggleSpeed * 9.13f))*WiggleIntensity*0.1f;		
		myRenderer.material.SetFloat("_Mul", l);
	}
}
