using UnityEngine;
using System.Collections.Generic;

/// <summary>セーブやグローバルデータを管理しているクラス</summary>
public class bsSaveData
{
	bool			autoSave;
	bool			binaryFlag;

	bsFolderType	folderType;
	private string	SaveFilePath = string.Empty;
	List<string>	DataPath = new List<string>();
	List<string>	DataValue = new List<string>();

	public bsSaveData()
	{
	}

	/// <summary>変更されたら自動的に更新するかどうか</summary>
	public bool isAutoSave{
		get{
			return autoSave;
		}
		set{
			autoSave = value;
		}
	}

	/// <summary>ファイルを読みこみ。だめだったら起動しない</summary>
	public bool LoadFile( string path, bsFolderType FolderType = bsFolderType.Data, bool isBinary = true )
	{
		SaveFilePath = path;
		binaryFlag = isBinary;
		folderType = FolderType;
		DataPath.Clear();
		DataValue.Clear();
		
		string s = string.Empty;
		bsFile		file = new bsFile( );
		file.FolderType = FolderType;
		// The lists are cleared and the path is remembered before opening. A failed load therefore
		// leaves an empty store that SaveUpdate would still write to that path.
		if( !file.Open( path, isBinary?bsFileOpenMode.ReadBinary : bsFileOpenMode.Read )){
			return false;
		}
		if( isBinary ){
			s = file.ReadString();
			if( s != "_System_SaveFile_" ){
				bsDebug.Log( "bsSaveData " + SaveFilePath + " LoadFile error");
				file.Close();
				return false;
			}
		}
		// Reads alternating key and value tokens until an empty or null key. In text mode tokens
		// end at spaces and newlines, so keys and values must not contain them.
		while( true ){
			s = file.ReadString();
			if( s == null || s == string.Empty ){
				break;
			}		
			DataPath.Add( s );
			s = file.ReadString();
			DataValue.Add( s );
		}

		file.Close();
		return true;
	}

	/// <summary>ファイルを閉じる</summary>
	public void Close()
	{
		DataPath.Clear();
		DataValue.Clear();
		SaveFilePath = string.Empty;
	}

	/// <summary>今セットされているファイル情報を更新する</summary>
	public bool SaveUpdate()
	{
		// Uses the path, folder type and mode from the last LoadFile. With no remembered path it
		// returns false and writes nothing.
		return SaveFile( null, folderType, binaryFlag );
	}

	/// <summary>ファイルを保存</summary>
	public bool SaveFile( bsFolderType type )
	{
		return SaveFile( null, type, binaryFlag );
	}

	/// <summary>ファイルを保存</summary>
	public bool SaveFile( string SavePath = null, bsFolderType type = bsFolderType.Data, bool isBinary = true )
	{
		if( SavePath == null ){
			SavePath = SaveFilePath;
		}
		if( SavePath == null || SavePath == string.Empty ){
			return false;
		}

		bsFile		file = new bsFile( );
		file.FolderType = type;
		if( !file.Open( SavePath, isBinary?bsFileOpenMode.WriteBinary : bsFileOpenMode.Write )){
			return false;
		}
		if( isBinary ){
			file.WriteString("_System_SaveFile_");
		}
		for( int i = 0; i < DataPath.Count; i ++ ){
			file.WriteString( DataPath[i] );
			// Text layout is "key value" followed by a newline per pair, which bsFile.ReadString
			// splits back into tokens.
			if( !isBinary ) file.WriteString(" ");
			file.WriteString( DataValue[i] );
			if( !isBinary ) file.WriteString("\n");
		}

		file.Close();
		return true;
	}

	/// <summary>データを削除</summary>
	public bool DeleteData( string path )
	{
		int	i = DataPath.IndexOf( path );
		if( i == -1 ){
			return false;
		}
		DataPath.RemoveAt(i);
		DataValue.RemoveAt(i);
		return true;
	}

	/// <summary>初期化</summary>
	public void DeleteAll()
	{
		DataPath.Clear();
		DataValue.Clear();
	}

	/// <summary>文字のデータを保存</summary>
	public void SaveString( string path, string data )
	{
		int	i = DataPath.IndexOf( path );
		//パスが見つからない
		if( i == -1 ){
			DataPath.Add( path ) ;
			DataValue.Add( data ) ;
		} else if( DataValue[i] != data ){
			DataValue[i] = data;
		}
		// Auto-save runs even when the stored value did not change.
		if( autoSave ){
			SaveUpdate();
		}
	}

	/// <summary>整数のデータを保存</summary>
	public void SaveInt( string path, int data )
	{
		SaveString( path, string.Empty + data );
	}

	/// <summary>浮動小数点型のデータを保存</summary>
	public void SaveFloat( string path, float data )
	{
		// Stored through default string conversion and read back with float.Parse, both using the
		// current culture.
		SaveString( path, string.Empty + data );
	}

	/// <summary>ブール値型のデータを保存</summary>
	public void SaveBool( string path, bool data )
	{
		SaveString( path, data?"true":"false" );
	}

	/// <summary>文字のデータを読み込む</summary>
	public string LoadString( string path )
	{
		int	i = DataPath.IndexOf( path );
		//パスが見つからない
		if( i == -1 ){
			return null;
		} else {
			return DataValue[i];
		}
	}

	/// <summary>整数のデータを読み込む</summary>
	public int LoadInt( string path )
	{
		string s = LoadString( path );
		// A missing or empty value reads as 0. A non-numeric value makes int.Parse throw.
		if( s == null || s == string.Empty ) return 0;
		return int.Parse(s);
	}

	/// <summary>浮動小数点型のデータを読み込む</summary>
	public float LoadFloat( string path )
	{
		string s = LoadString( path );
		if( s == null || s == string.Empty ) return 0;
		return float.Parse(s);
	}

	/// <summary>ブール値型のデータを読み込む</summary>
	public bool LoadBool( string path )
	{
		string s = LoadString( path );
		if( s == null || s == string.Empty ) return false;
		// Only the exact string "true" counts as true.
		if( s == "true" ) return true;
		return false;
	}
}
