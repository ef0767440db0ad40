/*
 * Finds the first "key:" entry in the .meta file beside an asset path and returns the trimmed text
 * up to the next newline. It returns null when the file or key is missing.
 */
using UnityEngine;
using System.IO;

/// <summary>Metaのファイルを読み込める。基本は固定だけど。。</summary>
public static class bsMetaFileReader
{
	/// <summary>ファイル名を入れるだけで、指定ファイルのリストを返す</summary>
	public static string GetStatus( string AssetPath, string data )
	{
		if( !File.Exists(AssetPath+".meta") ){
			return null;
		}
		StreamReader	sr = new StreamReader(AssetPath+".meta");

		string	moji = sr.ReadToEnd();//初めからみている、メタデータのファイルの最後まで表示
        sr.Close();

		int index = moji.IndexOf(data+":");
		if( index == -1 ) return null;
		index += data.Length+1;
		// Example: "guid: abc\n" with data "guid" skips past "guid:" and returns "abc".
		return moji.Substring(index,moji.IndexOf("\n",index)-index).Trim();
	}
}
