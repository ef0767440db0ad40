using UnityEngine;
using System;

/// <summary>
/// 擬似乱数クラス
/// </summary>
public class bsRandom {
	/// <summary>
	/// Seeded from the current millisecond (0..999), so instances created in the same millisecond
	/// produce the same sequence.
	/// </summary>
	private long seed = DateTime.Now.Millisecond;	//初期値設定

	private static bsRandom random = new bsRandom();

	/// <summary>
	/// 乱数を取得します
	/// </summary>
	/// <returns></returns>
	public static int GetRand() {
		return random.rand();
	}

	/// <summary>
	/// 乱数テーブルのシードを設定
	/// </summary>
	/// <param name="_seed">Seed.</param>
	public void SetSeed(long _seed) {
		seed = _seed;
	}

	/// <summary>
	/// 乱数を取得
	/// </summary>
	/// <returns></returns>
	public int rand() {
		// A zero seed would stay zero forever, so 1 is used instead. For example, seed 1 yields
		// 110352759.
		seed = (seed == 0 ? 1 : seed) * 1103527590 / 10;
		return (int)(seed & int.MaxValue);
	}

	/// <summary>
	/// 任意の範囲の乱数を取得する
	/// </summary>
	/// <param name="min">最小値</param>
	/// <param name="max">最大値</param>
	/// <returns>乱数</returns>
	public int rand(int min, int max) {
		// Inclusive of both ends. max must be at least min; max equal to min minus one divides by
		// zero.
		int ret = rand() % (max + 1 - min);
		//最小値を設定
		return (ret + min);
		
	}
}
