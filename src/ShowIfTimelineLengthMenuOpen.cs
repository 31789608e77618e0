/*
 * Shows this Canvas only while a LevelEditorTimelineLengthMenu is open: it enables the canvas when
 * MenuManager reports that menu opened and disables it when that menu closes. Menus of other types
 * are ignored, and the canvas keeps its current state until one of these events arrives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Canvas))]
public class ShowIfTimelineLengthMenuOpen : MonoBehaviour {
	
	Canvas canvas;

	void Awake() {
		canvas = GetComponent<Canvas>();
	}

	/// <summary>
	/// Handlers are attached only while the component is enabled. The removal before each add keeps
	/// a repeated enable from subscribing twice.
	/// </summary>
	void OnEnable() {
		MenuManager.OnMenuOpened -= MenuManager_OnMenuOpened;
		MenuManager.OnMenuOpened += MenuManager_OnMenuOpened;
		MenuManager.OnMenuClosed -= MenuManager_OnMenuClosed;
		MenuManager.OnMenuClosed += MenuManager_OnMenuClosed;
	}

	void OnDisable() {
		MenuManager.OnMenuOpened -= MenuManager_OnMenuOpened;
		MenuManager.OnMenuClosed -= MenuManager_OnMenuClosed;
	}

	private void MenuManager_OnMenuClosed(Menu closingMenu, Menu underlyingMenu) {
		if(closingMenu is LevelEditorTimelineLengthMenu) {
			Hide();
		}
	}

	private void MenuManager_OnMenuOpened(Menu newMenu, Menu underlyingMenu) {
		if(newMenu is LevelEditorTimelineLengthMenu) {
			Show();
		}
	}

	private void Show() {
		canvas.enabled = true;
	}

	private void Hide() {
		canvas.enabled = false;
	}
}
