/*
 * Team entry with key name, display realname and an inspector-hidden index.
 */
using UnityEngine;

[System.Serializable]
public class PlayerTeam
{
	public string name;
	public string realname;
	[HideInInspector]
	public int index;
}
