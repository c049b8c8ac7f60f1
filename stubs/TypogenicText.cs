// Stand-in for the Typogenic text component: holds its text and size; nothing is drawn.
using UnityEngine;

public class TypogenicText : MonoBehaviour {
	public string Text = "";
	public float Size = 1;
}
