// Stand-in for the AdMob plug-in's scene component: no ad network, showing prints a line.
using System;
using UnityEngine;

public class Admob : MonoBehaviour {
	public static Admob self;

	void Awake() {
		self = this;
	}

	public void ShowInterstitial() {
		Console.WriteLine("admob: interstitial shown");
	}
}
