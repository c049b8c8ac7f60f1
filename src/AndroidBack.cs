/*
 * Keeps a stack of back handlers: each release of the Escape key pops and runs the most recent
 * one, and when the stack is empty it quits the application if quit is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidBack : MonoBehaviour {
	public static AndroidBack self;
	public bool quit;
	
	public delegate void BackAction();
	
	Stack<BackAction> actions;
	
	void Awake() {
		self = this;
		actions = new Stack<BackAction>();
	}
	
	public void Add(BackAction action) {
		actions.Push(action);
	}
	
	/// <summary>
	/// Pops only when the given action is on top, so a handler buried deeper stays on the stack.
	/// </summary>
	public void Remove(BackAction action) {
		if (actions.Count > 0 && actions.Peek() == action) {
			actions.Pop();
		}
	}
	
	public void Reset() {
		actions.Clear();
	}
	
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (actions.Count > 0) {
				BackAction action = actions.Pop();
				action();
			} else if (quit) {
				Application.Quit();
			}
		}
	}
}
