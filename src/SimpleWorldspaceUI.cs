/*
 * Adds a public static Show and an instance Hide that wrap the base WorldspaceUI Open and Close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public abstract class SimpleWorldspaceUI<T> : WorldspaceUI<T> where T : SimpleWorldspaceUI<T> {

	public static T Show() {
		return Open();
	}

	public void Hide() {
		Close();
	}
}
