using System.Collections.Generic;
using UnityEngine;

/// <summary>ファイルからの読み込み</summary>
public class bsFileReader
{
    private TextAsset	text;
    private string		data;
    private int			index;
    private bool		listFlag;
    private List<string>	listName;
    private List<string>	listData;
    private int				readLineNo;

    /// <summary>ロードしたファイルのパスを返す　/// </summary>
    public string LoadFilePath{
    	get{
    		return loadFilePath;
    	}
    }
    string loadFilePath = string.Empty;

    /// <summary>定義ファイルを読み込む</summary>
	public bsFileReader( string path )
	{
		LoadFile(path);
	}

	/// <summary>コンストラクタ</summary>
	public bsFileReader()
	{
	}

	/// <summary>ファイルの読み込み状態を取得</summary>
	public bool isLoad
	{
		get{
			return data != null;
		}
	}

	/// <summary>ファイルの終端までいくとtrueを返す</summary>
	public bool Eof
	{
		get{
			if( index >= data.Length ) return true;
			return false;
		}
	}

	/// <summary>現在読み取っているラインの位置を返す</summary>
	public int ReadLineNo{
		get{
			return readLineNo;
		}
	}

	///閉じる
	public void Close()
	{
		data = null;
		text = null;
	}

	/// <summary>ロードした文字列の設定</summary>
	public void LoadString( string str )
	{
		data = str;
		index = 0;
		readLineNo = 0;
	}

	/// <summary>リストを読み込み</summary>
	public bool LoadList( string path )
	{
		text = (TextAsset)Resources.Load(path);
		if( text == null || text.text == string.Empty ){
			return false;
		}
		loadFilePath = path;
		listFlag = true;
		data = text.text;
		index = 0;
		readLineNo = 0;
		listName = new List<string>();
		listData = new List<string>();

		string	getData = string.Empty;
		while(true){
			getData = ReadString();
			// Reads alternating name and value tokens. Example: "speed 3\nname hero" stores
			// speed→"3" and name→"hero". It stops at the first empty name, which means end of
			// data.
			if( getData == null || getData == string.Empty ){
				break;
			}
			listName.Add( getData );
			listData.Add( ReadString() );
		}
		return true;
	}

	/// <summary>ファイルを読み込み</summary>
	public bool LoadFile( string path )
	{
		text = (TextAsset)Resources.Load(path);
		if( text == null || text.text == string.Empty ){
			return false;
		}
		listFlag = false;
		listName = null;
		listData = null;
		loadFilePath = path;
		data = text.text;
		index = 0;
		readLineNo = 0;
		return true;
	}

	///文字を変換
	public void strtostr( string scr, string str )
	{
		data = data.Replace( scr, str );
	}

	/// <summary>文字の数をカウント</summary>
	public int GetTextCount( string text )
	{
		// Counts matches that do not overlap, because the search resumes after each match. "aaaa"
		// searched for "aa" gives 2.
		int		find = 0;
		int		count = 0;
		string s = data;
		while(true){
			find = s.IndexOf( text, find );
			if( find == -1 ){
				break;
			}
			find += text.Length;
			count ++;
		}
		return count;
	}

	/// <summary>指定テキスト位置に移動</summary>
	public void SetSeek( string str, bool isEnd )
	{
		// Searches from the start of the data. If there is no match the cursor stays put. isEnd
		// places the cursor just past the match.
		int find = data.IndexOf( str );
		if( find == -1 ){
			return ;
		}
		index = find;
		if( isEnd ){
			index += str.Length;
		}
	}

	/// <summary>現在位置からテキスト位置に移動</summary>
	public void SetSeekFront( string str, bool isEnd )
	{
		int find = data.IndexOf( str, index );
		if( find == -1 ){
			return ;
		}
		index = find;
		if( isEnd ){
			index += str.Length;
		}
	}

	/// <summary>指定テキスト位置に移動</summary>
	public void ResetSeek()
	{
		index = 0;
	}

	private string read( params string[] c )
	{
		string s = string.Empty;
		string c2;
		int findStart = 0;
		List<string>	list = new List<string>();
		for( int i = 0; i < c.Length; i ++ ){
			list.Add( c[i] );
		}
		bool inCode = false;

		while(true){
			//文章が最後まで行ったら関係なく終了。
			if( index >= data.Length ){
				break;
			}

			// index advances here, so data[index] below is the character after c2.
			c2 = string.Empty + data[index++];

			//コード内のモードを回す
            if (c2 == "\"")
            {
                // The quote character is kept in the token. Between quotes, separators and comment
                // markers count as ordinary characters.
                inCode = !inCode;
            }
			if( !inCode ){
				//コメントを考慮
				if( index < data.Length-1 && c2 == "/" ){
					//一行を読み込む
					if( data[index] == '/' ){
                        // The nested read("\n") consumes the comment through its newline and
                        // counts that line. Stepping both counters back returns the newline to the
                        // outer loop, so it still ends the current token and is counted only once.
                        if (read("\n") != string.Empty && !Eof)
                        {
                            index--;        //次のReadテキストで\nを読み込ませるために。
                            readLineNo--;       //位置を下げる
                        }
						continue;
					}
					//	between / * *, read until <file_end_reached> or "* /"
					if( data[index] == '*' ){
						int	lineNo = ReadLineNo;
						while(true){
							// Reads up to each '*' until one is followed by '/'. If the data ends
							// first, an error is logged with the line where the comment began.
							if( read("*") == string.Empty || Eof ){
								Debug.LogError( LoadFilePath + "[Line " + lineNo + "]" + "/* don't end");
								break;
							}
							if( data[index] == '/' ){
								index += 1;
								break;
							}
						}
						continue;
					}
				}

				if( list.IndexOf(c2) != -1 || c2 == "\n"){
					if( c2 != "\n" ){
						// A separator other than newline is kept at the end of a non-empty token.
						// For example, ReadBlock(";") on "a;b" returns "a;". read() and ReadLine
						// trim trailing whitespace afterwards.
						if( findStart > 0 ) s+= c2;
					} else {
						readLineNo ++;
					}
					// Separators and newlines before the first character are skipped, so runs of
					// blank lines or spaces never produce an empty token.
					if( findStart < 1 ){
						continue;
					}
					break;
				}
			}
			if( c2.Length == 0 ){
				continue;
			}
			findStart ++;
			s += c2;
		}
		return s;
	}

	/// <summary>リストの文字を右から削り行単位で文章を読み込む</summary>
	public string ReadLine(){
		// Blank lines are skipped. TrimEnd removes trailing whitespace such as '\r'.
		return read("\n").TrimEnd();
	}

	///一つのブロック（スペース区切り）を読み込む
	public string read()
	{
		return read(" ").TrimEnd();
	}

	///ブロック（ユーザー定義区切り区切り）を読み込む
	public string ReadBlock( params string[] BreakString )
	{
		return read(BreakString);
	}

	///数値読み込み
	public int ReadInt()
	{
		string s = read();
		if( s == string.Empty ){
			return 0;
		}
		return int.Parse( s );
	}

	///数値読み込み
	public long ReadLong()
	{
		string s = read();
		if( s == string.Empty ){
			return 0;
		}
		return long.Parse( s );
	}

	///数値読み込み
	public ulong ReaduLong()
	{
		string s = read();
		if( s == string.Empty ){
			return 0;
		}
		return ulong.Parse( s );
	}

	///文字列読み込み
	public string ReadString()
	{
		return read();
	}

	///文字列の内容を一文だけ読み込む
	public string PeekString()
	{
		// Saves and restores the cursor and line counter, so the next read returns this same
		// token.
		int	i = index;
		int	lineNo = readLineNo;
		string s = read();
		index = i;
		readLineNo = lineNo;

		return s;
	}

	public string ReadListString( string ListName )
	{
		if( !listFlag ) return null;
		int i = listName.IndexOf( ListName );
		if( i == -1 ) return null;
		return listData[i];
	}

	public int ReadListInt( string ListName )
	{
		if( !listFlag ) return 0;
		int i = listName.IndexOf( ListName );
		if( i == -1 ) return 0;
		int	n = 0;
		// A non-numeric value gives 0 instead of throwing, unlike ReadInt.
		if( int.TryParse(listData[i],out n) ){
			return n;
		}
		return 0;
	}

	public bool ReadListBool( string ListName )
	{
		if( !listFlag ) return false;
		int i = listName.IndexOf( ListName );
		if( i == -1 ) return false;
		if( listData[i] == "true" ){
			return true;
		}
		return false;
	}
}
