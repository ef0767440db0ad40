/*
 * Holds a comma-separated table as a list of rows, where each row is a list of cell strings.
 * LoadAssetFile fills it from a Resources text asset through bsFileReader, and LoadFile fills it
 * from a file on disk. SaveFile writes it back. Both load methods replace the whole table, and the
 * accessors index it as [row][cell], so they need a successful load first. Each line is cut at
 * every comma with no quoting, so a cell can never contain a comma.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>CSVファイルの読み書きができる。</summary>
public class bsCsvFiler
{
	List<List<string>> dataList;
	public bool LoadAssetFile( string path )
	{
		bsFileReader	fr = new bsFileReader();
		if( !fr.LoadFile(path) ){
			return false;
		}
		// The table is replaced only after the asset loads, so a failed load keeps the previous
		// table.
		dataList = new List<List<string>>();
		while(true){
			if( fr.Eof ) break;
			string	data = fr.ReadLine();
			List<string> list = new List<string>();
			string s = string.Empty;
			// Example: "a,,b" yields "a", "", "b". The Add after the loop keeps the trailing cell,
			// so "a," yields "a" and "".
			for( int i = 0; i < data.Length; i ++ ){
				if( data[i] == ',' ){
					list.Add( s );
					s = string.Empty;
				} else {
					s += string.Empty + data[i];
				}
			}
			list.Add( s );
			dataList.Add( list );
		}
		fr.Close();
		return true;
	}

	/// <summary>
	/// ファイルCsvを読み込む
	/// </summary>
	public bool LoadFile( string path, bool isBinary)
	{
		//ファイルがないところを読み込んだ
		if( !File.Exists(path) ){
			return false;
		}

        StreamReader sr = new StreamReader(path);
		dataList = new List<List<string>>();

		while(true){
			if( sr.EndOfStream ) break;
			string	data = sr.ReadLine();
			// Every UTF-16 unit is XORed with one fixed constant. XOR undoes itself, so this
			// restores text that SaveFile wrote in binary form, commas included, before the split.
			if( isBinary ){
				string	old = data;
				data = string.Empty;
				for( int i = 0; i < old.Length; i ++ ){
					int	num = old[i];
					num ^= 0x996b;
					data += string.Empty + (char)num;
				}
			}

			List<string> list = new List<string>();
			string s = string.Empty;
			for( int i = 0; i < data.Length; i ++ ){
				if( data[i] == ',' ){
					list.Add( s );
					s = string.Empty;
				} else {
					s += string.Empty + data[i];
				}
			}
			list.Add( s );
			dataList.Add( list );
		}
		sr.Close();
		return true;
	}

	/// <summary>
	/// ファイルCsvを書き込む
	/// </summary>
	public void SaveFile( string path, bool isBinary )
	{
		StreamWriter sw = new StreamWriter(path);

		string s = string.Empty;
		string s2 = string.Empty;
		for( int j = 0; j < GetLength(); j++ ){
			for( int i = 0; i < GetLength(j); i ++ ){
				s = string.Empty;
				s2 = string.Empty;
				// The comma is added before the XOR step, so separators are transformed too, which
				// matches LoadFile's XOR-then-split order.
				if( i > 0 ){			s += ",";		}
				s += GetData( j,i );
				if( isBinary ){
					for( int ii = 0; ii < s.Length; ii ++ ){
						int	num = s[ii];
						num ^= 0x996b;
						s2 += string.Empty + (char)num;
					}
					sw.Write( s2 );
				} else {
					sw.Write ( s );
				}
			}
			sw.WriteLine( string.Empty );
		}
		sw.Close();
	}

	/// <summary>
	/// Csvのデータを取得する
	/// </summary>
	public string GetData( int x, int y )
	{
		return dataList[x][y];
	}

	/// <summary>
	/// Csvのint値を取得する
	/// </summary>
	public int GetIntData( int x, int y )
	{
		return int.Parse( dataList[x][y] );
	}

	/// <summary>
	/// Csvのデータを設定する
	/// </summary>
	public void SetData( int x, int y, string data )
	{
		dataList[x][y] = data;
	}

	/// <summary>
	/// 行の数
	/// </summary>
	public int GetLength(int y)
	{
		// Returns the number of cells in row y, not the number of rows, and 0 before any load.
		if( dataList == null ){
			return 0;
		}
		return dataList[y].Count;
	}

	/// <summary>
	/// 列の数
	/// </summary>
	public int GetLength()
	{
		if( dataList == null ){
			return 0;
		}
		return dataList.Count;
	}
}
