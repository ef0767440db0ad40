/*
 * Gathers up to ten touches each frame into InputResult records, holding each touch's state and
 * its position in GUI-camera world space scaled by 100. For every touch-enabled camera it then
 * raycasts each input and sends OnbsTouch, with the touch status, to hit objects on that camera's
 * layer. Objects hit in the previous update but not in this one receive OnbsTouchEnd. Init must
 * run before the first UpdateStatus, and UpdateStatus should run once per frame before the queries
 * read the lists it fills. The queries return neutral values while LockFlag is on, and SetLock
 * sets a one-shot lock that is cleared on the first update with no input.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public static class bsTouch {
	/// <summary>
	/// Records are reused across frames by slot index, so each slot keeps the previous position
	/// needed to compute the move value.
	/// </summary>
	private static InputResult[] TouchInput = new InputResult[10];

	private static List<InputResult> InputList = new List<InputResult>();

	//Raycast結果保持用
	private static List<GameObject> TouchObjectList = new List<GameObject>();
	/// <summary>
	/// Runs parallel to TouchObjectList: entry k is the InputList index of the touch that hit
	/// object k.
	/// </summary>
	private static List<int> TouchObjectIndexList = new List<int>();

	private static bool lockFlag = false;
	public static bool LockFlag {
		// The one-shot lock overrides whatever flag was set through this property.
		get { if(oneLock == true) { return true; }else { return lockFlag; } }
		set { lockFlag = value; }
	}
	private static bool oneLock = false;

	/// <summary>
	/// 外部からタッチのロックフラグを操作するときに利用します
	/// </summary>
	public static void SetLock() {
		oneLock = true;
	}

	//タッチしている数を取得
	private static int inputTouchCount = 0;
	public static int InputTouchCount{
		get { return inputTouchCount; }
	}
	// 入力の数を取得
	public static int InputCount {
		get { return InputList.Count; }
	}

	/// <summary>
	/// startで実行させる必要があります。
	/// </summary>
	public static void Init() {
		for(int i = 0; i < TouchInput.Length; i++) {
			TouchInput[i] = new InputResult();
		}
	}

	private static void UpdateMouseStatus() {

	}

	private static void UpdateTouchStatus() {

		/*タッチした情報の取得処理*/
		//外部入力の情報を取得してくる
		inputTouchCount = Input.touchCount;
		// Touches beyond the ten slots are ignored.
		for(int i = 0; i < InputTouchCount && i < TouchInput.Length; i++) {
			Touch touch = Input.GetTouch(i);
			//タッチの状態を取得
			switch(touch.phase) {
			case TouchPhase.Began:
				TouchInput[i].touchStatus = bsTouchStatus.Start;
				
				break;
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				TouchInput[i].touchStatus = bsTouchStatus.End;
				break;
			case TouchPhase.Moved:
				TouchInput[i].touchStatus = bsTouchStatus.Move;
				break;
			case TouchPhase.Stationary:
				TouchInput[i].touchStatus = bsTouchStatus.On;
				break;
			}
			if(TouchInput[i].touchStatus == bsTouchStatus.Start) {
				// On a new touch the start and current positions coincide and movement is zero, so
				// the first move value is measured from where the touch began.
				TouchInput[i].touchStartPosition = bsWindow.GuiCamera.GetComponent<Camera>().ScreenToWorldPoint(touch.position) * 100;
				TouchInput[i].touchPosition = TouchInput[i].touchStartPosition;
				TouchInput[i].touchMoveValue = Vector3.zero;
			}
			else {
				Vector3 worldPoint = bsWindow.GuiCamera.GetComponent<Camera>().ScreenToWorldPoint(touch.position) * 100;
				// The move value is the difference from this slot's position last frame, so going
				// from (100, -50) to (110, -40) gives (10, 10).
				TouchInput[i].touchMoveValue = worldPoint - TouchInput[i].touchPosition;
				TouchInput[i].touchPosition = worldPoint;
			}

			//タッチスクリーンの場合
			InputList.Add(TouchInput[i]);
		}
	}

	/// <summary>
	/// 更新処理を行います。
	/// </summary>
	public static void UpdateStatus() {
		InputList.Clear();

		UpdateMouseStatus();

		UpdateTouchStatus();

		// The one-shot lock is released only after all touches are lifted.
		if(oneLock == true && InputList.Count == 0) {
			oneLock = false;
		}

		/*タッチ情報の送信処理*/
		//前回取得したオブジェクトを一時的にコピーしておく
		List<GameObject> backupTouchObjectList = new List<GameObject>();
		for(int i = 0; i < TouchObjectList.Count; i++) {
			backupTouchObjectList.Add(TouchObjectList[i]);
		}
		//自身が持っているオブジェクトの削除
		TouchObjectList.Clear();
		TouchObjectIndexList.Clear();
		RaycastHit2D[] hit;
		bsCameraScript cameraScript = null;
		for(int cameraCount = 0; cameraCount < bsCameraScript.CameraCount; cameraCount++) {
			cameraScript = bsCameraScript.GetCameraScript(cameraCount);
			if(cameraScript.isTouch == false) {
				continue;
			}
			for(int i = 0; i < InputList.Count; i++) {
				//タッチしている座標を取得
				Vector2 inputPosition = (InputList[i].touchPosition - new Vector3(bsWindow.width / 2 - cameraScript.x, cameraScript.y - bsWindow.height / 2, 0)) / 100;
				//タッチしている座標にあるオブジェクトを配列に入れる
				hit = Physics2D.LinecastAll(inputPosition, inputPosition);
				//何かに当たっていた場合
				for(int no = 0; no < hit.Length; no++) {
					//レイヤー番号によって判定を行うかを決定します
					if(cameraScript.gameObject.layer != hit[no].collider.gameObject.layer) {
						continue;
					}
					TouchObjectList.Add(hit[no].collider.gameObject);
					TouchObjectIndexList.Add(i);
					//オブジェクトに状態を送信
					hit[no].collider.gameObject.SendMessage("OnbsTouch", InputList[i].touchStatus, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		for(int i = 0; i < backupTouchObjectList.Count; i++) {
			if(TouchObjectList.IndexOf(backupTouchObjectList[i]) == -1) {
				// Objects destroyed since the last update compare equal to null and are skipped.
				if(backupTouchObjectList[i] == null) {
					continue;
				}
				backupTouchObjectList[i].SendMessage("OnbsTouchEnd", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/*
	 * 座標処理
	 */
	/// <summary>
	/// タッチの移動量を取得します
	/// </summary>
	/// <returns>The move value.</returns>
	/// <param name="index">Index.</param>
	public static Vector2 GetMoveValue(int index) {
		if(LockFlag) {
			return Vector2.zero;
		}
		if(InputList.Count <= index) {
			return Vector2.zero;
		}
		// Y is negated to match the downward y used by the y accessor.
		return new Vector2(InputList[index].touchMoveValue.x,-InputList[index].touchMoveValue.y);
	}
	/// <summary>
	/// Rectの中にタッチがあるか判定する
	/// </summary>
	public static bsTouchStatus GetRectStatus(Rect rect) {
		if(LockFlag) {
			return bsTouchStatus.None;
		}
		for(int i = 0; i < InputCount; i++) {
			// Edges are inclusive, and the first input inside the rectangle decides the status.
			if(x(i) < rect.x || x(i) > rect.x + rect.width) {
				continue;
			}
			if(y(i) < rect.y || y(i) > rect.y + rect.height) {
				continue;
			}
			return InputList[i].touchStatus;
		}
		return bsTouchStatus.None;
	}

	/// <summary>
	/// Rectの中に特定の状態のタッチがあるか判定する
	/// </summary>
	public static bool GetRectStatus(Rect rect, bsTouchStatus status) {
		if(LockFlag) {
			return false;
		}
		for(int i = 0; i < InputCount; i++) {
			if(x(i) < rect.x || x(i) > rect.x + rect.width) {
				continue;
			}
			if(y(i) < rect.y || y(i) > rect.y + rect.height) {
				continue;
			}
			if(InputList[i].touchStatus != status) {
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 指定したオブジェクトがタッチされているかを取得する。
	/// ColliderがついているオブジェクトのみTouchSensorを実行できる。
	/// </summary>
	/// <returns></returns>
	/// <param name="obj">確認したいオブジェクト</param>
	public static bsTouchStatus GetTouchObject(GameObject obj) {
		if(LockFlag) {
			return bsTouchStatus.None;
		}
		if(InputCount == 0) {
			return bsTouchStatus.None;
		}
		int index = TouchObjectList.IndexOf(obj);
		if(index == -1) {
			return bsTouchStatus.None;
		}
		// The first hit recorded for the object gives the input index, so when several touches are
		// on it, the earliest in the list wins.
		return InputList[TouchObjectIndexList[index]].touchStatus;
	}

	/// <summary>
	/// スプライトがタッチされているか判定する
	/// </summary>
	/// <returns>The touch sprite.</returns>
	/// <param name="sprite">Sprite.</param>
	public static bsTouchStatus GetTouchObject(bsFontSprite sprite) {
		if(LockFlag) {
			return bsTouchStatus.None;
		}
		// Moves the sprite's anchor point to its top-left corner. For example, a MiddleCenter
		// sprite at (100, 50), 40 wide and 20 high, is tested as the rectangle (80, 40, 40, 20).
		int spriteX = (int)sprite.WorldPosition.x;
		int spriteY = (int)sprite.WorldPosition.y;
		int spriteWidth = sprite.width;
		int spriteHeight = sprite.height;
		if(sprite.TextMeshData.anchor == TextAnchor.LowerCenter || sprite.TextMeshData.anchor == TextAnchor.UpperCenter || sprite.TextMeshData.anchor == TextAnchor.MiddleCenter) {
			spriteX -= spriteWidth / 2;
		}
		if(sprite.TextMeshData.anchor == TextAnchor.LowerRight || sprite.TextMeshData.anchor == TextAnchor.MiddleRight || sprite.TextMeshData.anchor == TextAnchor.UpperRight) {
			spriteX -= spriteWidth;
		}
		if(sprite.TextMeshData.anchor == TextAnchor.MiddleCenter || sprite.TextMeshData.anchor == TextAnchor.MiddleLeft || sprite.TextMeshData.anchor == TextAnchor.MiddleRight) {
			spriteY -= spriteHeight / 2;
		}
		if(sprite.TextMeshData.anchor == TextAnchor.LowerLeft || sprite.TextMeshData.anchor == TextAnchor.LowerCenter || sprite.TextMeshData.anchor == TextAnchor.LowerRight) {
			spriteY -= spriteHeight;
		}

		return bsTouch.GetRectStatus(new Rect(spriteX, spriteY, spriteWidth, spriteHeight));
	}
	
	/// <summary>
	/// 指定したインデックスのタッチX座標を取得する
	/// </summary>
	/// <returns></returns>
	/// <param name="index">Index.</param>
	public static int x(int index) {
		// Returns -1 when locked or when no input has this index.
		if(LockFlag) {
			return -1;
		}
		if(InputList.Count <= index) {
			return -1;
		}
		return (int)(InputList[index].touchPosition.x);
	}

	/// <summary>
	/// 指定したインデックスのタッチY座標を取得する
	/// </summary>
	/// <returns></returns>
	/// <param name="index">Index.</param>
	public static int y(int index) {
		if(LockFlag) {
			return -1;
		}
		if(InputList.Count <= index) {
			return -1;
		}
		return (int)(-InputList[index].touchPosition.y);
	}
	public static Vector2 GetPosition(int index) {
		return new Vector2(x(index),y(index));
	}

	private class InputResult {
		public bsTouchStatus touchStatus;
		public Vector3 touchStartPosition = Vector3.zero;
		public Vector3 touchPosition = Vector3.zero;
		public Vector3 touchMoveValue = Vector3.zero;
	}
}
