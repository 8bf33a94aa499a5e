/*
 * Starts a 3D sound at this object's position when the scene begins. The clip name comes from the
 * Broadcast kind and City set in the inspector: for example, Tv with Berlin passes "tv_berlin" to
 * the AudioManager singleton. Nothing else in the class runs after Start.
 */
using UnityEngine;

public class RadioTvManager : MonoBehaviour {

	public enum Broadcast{ Radio, Tv}
	public enum City{ Paris, NewYork, Berlin, SaoPaulo, Tokyo}

	public Broadcast _broadcast;
	public City _city;

	// Use this for initialization
	void Start () {
		// The outer switch picks the broadcast family and each inner switch picks the city, so
		// every valid combination maps to exactly one of the ten clip names.
		switch (_broadcast) {
			case Broadcast.Radio:
			switch (_city) {
				case City.Paris:
					AudioManager.Instance.PlaySound3D("radio_paris", transform.position, true);
				break;
				case City.NewYork:
					AudioManager.Instance.PlaySound3D("radio_ny", transform.position, true);
				break;
				case City.Berlin:
					AudioManager.Instance.PlaySound3D("radio_berlin", transform.position, true);
				break;
				case City.SaoPaulo:
					AudioManager.Instance.PlaySound3D("radio_saopaulo", transform.position, true);
				break;
				case City.Tokyo:
					AudioManager.Instance.PlaySound3D("radio_tokyo", transform.position, true);
				break;
				// Reached only for a value outside the City members, such as an integer cast into
				// the enum, and falls back to the Paris radio clip.
				default:
					AudioManager.Instance.PlaySound3D("radio_paris", transform.position, true);
				break;
			}
			break;
			case Broadcast.Tv:
			switch (_city) {
				case City.Paris:
					AudioManager.Instance.PlaySound3D("tv_paris", transform.position, true);
				break;
				case City.NewYork:
					AudioManager.Instance.PlaySound3D("tv_ny", transform.position, true);
				break;
				case City.Berlin:
					AudioManager.Instance.PlaySound3D("tv_berlin", transform.position, true);
				break;
				case City.SaoPaulo:
					AudioManager.Instance.PlaySound3D("tv_saopaulo", transform.position, true);
				break;
				case City.Tokyo:
					AudioManager.Instance.PlaySound3D("tv_tokyo", transform.position, true);
				break;
				default:
					AudioManager.Instance.PlaySound3D("tv_paris", transform.position, true);
				break;
			}
			break;
			// Likewise reached only for an out-of-range Broadcast value, which plays the Paris TV
			// clip whatever the city is.
			default:
				AudioManager.Instance.PlaySound3D("tv_paris", transform.position, true);
			break;
		}
	}
}
