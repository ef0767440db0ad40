/*
 * Opens, closes and reports the select window by switching ActiveObject on one bsSprite that wraps
 * Gui's "SelectWindow/Window"; all three members share that wrapper through one static field.
 */
using UnityEngine;

/// <summary>
/// 選択肢のウィンドウを開閉するスクリプト
/// </summary>
public class BattleSelectWindowScript : MonoBehaviour
{
	//選択肢のウィンドウ
	static bsSprite windowObject = null;
	static bsSprite WindowObject
	{
		get
		{
			// The lookup runs again when the cached object has been destroyed, for example after a
			// scene reload.
			if (windowObject == null || windowObject.gameObject == null)
			{
				windowObject = new bsSprite();
				windowObject.gameObject = bsWindow.FindGuiObject("SelectWindow/Window");
			}
			return windowObject;
		}
	}

	/// <summary>
	/// ウィンドウが開いているか
	/// </summary>
	public static bool isOpen
	{
		get { return WindowObject.ActiveObject; }
	}

	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	public static void Open()
	{
		WindowObject.ActiveObject = true;
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public static void Close()
	{
		WindowObject.ActiveObject = false;
	}
}
