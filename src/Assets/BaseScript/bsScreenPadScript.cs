/*
 * Component that marks pad objects; its Start and Update do nothing.
 */
using UnityEngine;

public class bsScreenPadScript : MonoBehaviour {
	void Start () {
	}

	void Update () {
	}
}
