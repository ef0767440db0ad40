/*
 * Wraps one file in text or binary mode behind a single API. Open resolves the path from
 * FolderType, closes earlier streams and opens one reader or writer. ReadWrite and isBinary then
 * route every Write*, Read* and File* call. The File* methods serialize symmetrically: the same
 * call sequence writes a record when the file is open for writing and reads it back when it is
 * open for reading. Text mode separates values with spaces and reads them back token by token.
 * Read methods return defaults such as 0, false or empty when the file is not open for reading.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

/// <summary>ファイルからの読み込み書き込み</summary>
public class bsFile
{
	private BinaryWriter	wb;
	private BinaryReader	rb;
	private StreamWriter	fw;
	private StreamReader	fr;
	private bool			isBinary;
	/// <summary>
	/// Set to "r" or "w" by Open. Until then every read and write method refuses and returns its
	/// default.
	/// </summary>
	private string			ReadWrite = string.Empty;
	private bsFolderType	folderType;
	private bsFileOpenMode	openMode;
	/// <summary>
	/// Extra one-character terminators for text-mode ReadString, added to space and newline.
	/// </summary>
	private List<string>	breakList = new List<string>();
	private string			SavePath = string.Empty;

	public bsFile()
	{
	}

	public bsFile( bsFolderType folderType)
	{
		this.folderType = folderType;
	}

	public bsFile( string path, bsFileOpenMode mode )
	{
		Open( path, mode );
	}

	/// <summary>セーブのパスを返す</summary>
	static public string GetSaveFilePath()
	{
		return Application.persistentDataPath + "/";
	}

	/// <summary>セーブデータのファイルの周の場所にフォルダを作る</summary>
	static public void CreateDirectory( string path, bool isDataFolder = true )
	{
		if( isDataFolder ){
			System.IO.Directory.CreateDirectory( GetSaveFilePath() + "/" + path );
		} else {
			System.IO.Directory.CreateDirectory( path );
		}
	}

	static public void DeleteFile( string path )
	{
		System.IO.File.Delete( GetSaveFilePath() + "/" + path );
	}

	/// <summary>ファイルのコピー</summary>
	static public void CopyFile( string path, string copy, bool overwrite = false )
	{
		System.IO.File.Copy( path,copy, overwrite );
	}

	/// <summary>改行文字以外でテキストファイルの読み取りを終了する文字を加える</summary>
	public void AddBreak( string c )
	{
		breakList.Add( c );
	}

	/// <summary>モードを取得</summary>
	public bsFileOpenMode OpenMode
	{
		get
		{
			return openMode;
		}
	}

	/// <summary>/// フォルダータイプ/// </summary>
	public bsFolderType FolderType{
		get{
			return folderType;
		}
		set{
			folderType = value;
		}
	}

	/// <summary>ファイルを閉じる</summary>
	public void Close()
	{
		if( fw != null ) fw.Close();
		if( fr != null ) fr.Close();
		if( wb != null ) wb.Close();
		if( rb != null ) rb.Close();
		openMode = bsFileOpenMode.None;
	}

	/// <summary>開く</summary>
	public bool Open( string path, bsFileOpenMode mode )
	{
		// Closing first lets a single bsFile be reopened on another path.
		Close();
		switch(folderType){
		// Example with "save.dat": Data gives the persistent data path plus "/save.dat", and
		// Resource gives "Assets/Resources/save.dat".
		case bsFolderType.Data:		SavePath = GetSaveFilePath() + path;		break;
		case bsFolderType.Asset:	SavePath = "Assets/" + path;				break;
		case bsFolderType.Resource:	SavePath = "Assets/Resources/" + path;		break;
		case bsFolderType.Full:		SavePath = path;				break;
		}

		openMode = mode;
		switch( openMode ){
		case bsFileOpenMode.Read:
			// Read modes fail when the file is missing. Write modes delete an existing file, so
			// output always starts empty.
			if( !System.IO.File.Exists(SavePath) ){
				return false;
			}
			fr = new StreamReader(SavePath);
			isBinary = false;
			ReadWrite = "r";
			break;

		case bsFileOpenMode.ReadBinary:
			if( !System.IO.File.Exists(SavePath) ){
				return false;
			}
			rb = new BinaryReader(File.OpenRead(SavePath));
			isBinary = true;
			ReadWrite = "r";
			break;

		case bsFileOpenMode.Write:
			if( File.Exists(SavePath) ){
				File.Delete(SavePath);
			}
			fw = new StreamWriter(SavePath);
			isBinary = false;
			ReadWrite = "w";
			break;

		case bsFileOpenMode.WriteBinary:
			if( File.Exists(SavePath) ){
				File.Delete(SavePath);
			}
			wb = new BinaryWriter(File.OpenWrite(SavePath));
			isBinary = true;
			ReadWrite = "w";
			break;
		}
		return true;
	}

	///EOFかどうか
	public bool EndofFile
	{
		get{
			// Reports end of file only when the file is open for reading. In every other state it
			// returns false.
			if( ReadWrite == "r" && !isBinary ){
				return fr.EndOfStream;
			}
			if( ReadWrite == "r" && isBinary ){
				return rb.BaseStream.Position >= rb.BaseStream.Length;
			}
			return false;
		}
	}

	public bool FileInt(ref int data)
	{
		if( ReadWrite == "w" ){
			WriteInt(data);
		} else {
			data = ReadInt();
		}
		return true;
	}

	public bool FileLong(ref long data)
	{
		if( ReadWrite == "w" ){
			WriteLong(data);
		} else {
			data = ReadLong();
		}
		return true;
	}
	
	public bool FileuLong(ref ulong data)
	{
		if( ReadWrite == "w" ){
			WriteuLong(data);
		} else {
			data = ReaduLong();
		}
		return true;
	}
	
	public bool FileString(ref string data)
	{
		if( ReadWrite == "w" ){
			WriteString(data);
			// In text mode a space follows the string so the next ReadString stops there. A string
			// that itself contains a space reads back as several tokens.
			if( !isBinary ) WriteString(" ");
		} else {
			data = ReadString();
		}
		return true;
	}

	public bool FileBool(ref bool data)
	{
		if( ReadWrite == "w" ){
			WriteBool(data);
		} else {
			data = ReadBool();
		}
		return true;
	}

	public bool Write( byte[] buff )
	{
		if( ReadWrite != "w" ) return false;
		if( isBinary ){
			wb.Write(buff);
		} else {
			fw.Flush();
			// Flushing first makes text already buffered in the writer land before the raw bytes.
			fw.BaseStream.Write(buff, 0, buff.Length);
		}
		return true;
	}

	public bool WriteString( string data )
	{
		if( ReadWrite != "w" ) return false;
		if( !isBinary ){
			fw.Write( data );
		} else {
			// Binary strings pass through bsText.GetBinaryString with 1, and ReadString applies
			// the same call when reading them back.
			wb.Write(bsText.GetBinaryString(data, 1));
		}
		return true;
	}

	public bool WriteInt( int data )
	{
		if( ReadWrite != "w" ) return false;
		if( !isBinary ){
			fw.Write( data );
			WriteString(" ");
		} else {
			wb.Write( data );
		}
		return true;
	}
	
	public bool WriteBool( bool data )
	{
		if( ReadWrite != "w" ) return false;
		if( !isBinary ){
			fw.Write( data?"true":"false" );
			WriteString(" ");
		} else {
			// Binary bools are stored as the strings "true" or "false", not as a byte. ReadBool
			// compares against "true".
			WriteString( data?"true":"false" );
		}
		return true;
	}

	public bool WriteLong( long data )
	{
		if( ReadWrite != "w" ) return false;
		if( !isBinary ){
			fw.Write( data );
			WriteString(" ");
		} else {
			wb.Write( data );
		}
		return true;
	}

	public bool WriteuLong( ulong data )
	{
		if( ReadWrite != "w" ) return false;
		if( !isBinary ){
			fw.Write( data );
			WriteString(" ");
		} else {
			wb.Write( data );
		}
		return true;
	}

	public string ReadString()
	{
		if( ReadWrite != "r" ) return string.Empty;
		string s = null;
		if( !isBinary ){
			s = string.Empty;
			string c;
			int findStart = 0;
			// Skips leading separators, collects characters, and stops at the first separator
			// after at least one character. Example: "  12 34" yields "12", then "34". A '\r'
			// trims to empty and is skipped, so CRLF files read correctly.
			while(true){
				//文章が最後まで行ったら関係なく終了。
				if( fr.EndOfStream ){
					break;
				}

				c = string.Empty + (char)fr.Read();
				if( c == " " || c == "\n" || breakList.IndexOf(c) != -1 ){
					if( findStart > 0 ){
						break;
					}
					continue;
				}
				c = c.TrimEnd();
				if( c.Length == 0 ){
					continue;
				}
				findStart ++;
				s += c;
			}
			return s;
		}
		try {
			s = rb.ReadString();
			s = bsText.GetBinaryString(s, 1);
		} catch( EndOfStreamException ) {
			return null;
		}

		return s;
	}

	public int ReadInt()
	{
		if( ReadWrite != "r" ) return 0;
		if( isBinary ){
			try {
				return rb.ReadInt32();
			} catch( EndOfStreamException ) {
				return 0;
			}
		}
		string s = ReadString();
		// An empty token at end of file reads as 0. Non-numeric text makes int.Parse throw.
		if( s == null || s == string.Empty ){
			return 0;
		}
		return int.Parse(s);
	}

	public bool ReadBool()
	{
		if( ReadWrite != "r" ) return false;
		string s = null;
		if( isBinary ){
			s = ReadString();
			if( s == null || s == string.Empty ) return false;
			if( s == "true" ) {
				return true;
			}
			return false;
		}
		
		s = ReadString();
		if( s == null || s == string.Empty ) {
			return false;
		}
		if( s == "true" ) {
			return true;
		}
		return false;
	}

	public long ReadLong()
	{
		if( ReadWrite != "r" ) return 0;
		if( isBinary ){
			try {
				return rb.ReadInt64();
			} catch( EndOfStreamException ) {
				return 0;
			}
		}
		string s = ReadString();
		if( s == null || s == string.Empty ){
			return 0;
		}
		return long.Parse(s);
	}

	public ulong ReaduLong()
	{
		if( ReadWrite != "r" ) return 0;
		if( isBinary ){
			try {
				return rb.ReadUInt64();
			} catch( EndOfStreamException ) {
				return 0;
			}
		}
		string s = ReadString();
		if( s == null || s == string.Empty ){
			return 0;
		}
		return ulong.Parse(s);
	}

	/// <summary>ファイルを全て読み込む</summary>
	public string ReadAll()
	{
		if( ReadWrite != "r" ) return null;
		// Uses only the text reader, so it serves text mode.
		return fr.ReadToEnd();
	}
}
