/*
 * Interprets a text script one command at a time. LoadFile or LoadFileString opens the input; the
 * caller then repeatedly calls LoadComand, which carries out built-in commands such as jumps,
 * flags, defines, variables and if itself and returns null for them. Other commands are returned
 * as names, and the caller reads their arguments with LoadArgument or its typed wrappers until the
 * terminating ';', calling NextComand to skip any left over. Flags, defines, global variables and
 * registered function names are static and shared by every reader; file variables belong to one
 * instance. Each argument passes through text substitution and expression expansion before it is
 * returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スクリプトリーダー
/// </summary>
public class bsScriptReader
{ 
	/// <summary>
	/// Null until LoadFile or LoadFileString runs; LoadFilePath and ComandError read through it.
	/// </summary>
	private bsFileReader file = null;
	
	/// <summary>
	/// Per-reader variables; names are stored with their '$' prefix, exactly as written in the
	/// script.
	/// </summary>
	private List<VariableData> VariavleList = new List<VariableData>();
    private static List<FlagData> FlagList = new List<FlagData>();

	/// <summary>
	/// Names added by the SetFunction command; LoadComand returns these to the caller instead of
	/// treating them as unknown.
	/// </summary>
	public static List<string> FunctionName = new List<string>();

	//文字列置き換えリスト
	private static List<DefineData> DefineList = new List<DefineData>();

	//グローバル変数
	private static List<VariableData> GlobalVariavleList = new List<VariableData>();

	/// <summary>
	/// The command word last read, with any trailing ';' removed; SetFlag and SetVariable take
	/// their target name from it.
	/// </summary>
	private string lastLoadComand = string.Empty;

	//入力終了フラグ
	private bool scriptEnd = false;
	
	//引数の入力チェック
	private int ArgumentCount = 0;
	/// <summary>
	/// True while the current command still has arguments before its ';'. LoadComand sets it, and
	/// LoadArgument clears it when an argument ends with ';'.
	/// </summary>
	private bool IsArgumentFlag = false;


	/// <summary>
	/// Callback that resolves "&amp;(type.index)" tokens inside arguments; while null, such tokens
	/// are left as written.
	/// </summary>
	public static GetDataDelegate GetData = null;

	/// <summary>
	/// スクリプトファイルのパス
	/// </summary>
	public string LoadFilePath {
		get { return file.LoadFilePath; }
	}

	/// <summary>
	/// 前に読み込んだスクリプト文字
	/// </summary>
	private string LastLoadComand {
		get { return lastLoadComand; }
	}

	/// <summary>
	/// 引数読み込みフラグ
	/// </summary>
	public bool isArgumentFlag {
		get { return IsArgumentFlag; }
	}

	/// <summary>
	/// ファイルを読み込む
	/// </summary>
	public bool LoadFile(string path)
	{
		// Opening a new input clears only the end flag; variables, flags and defines are kept.
		scriptEnd = false;
		file = new bsFileReader ();
		return file.LoadFile (path);
	}

	/// <summary>
	/// 文字列をスクリプトに渡す
	/// </summary>
	public void LoadFileString(string str)
	{
		scriptEnd = false;
		file = new bsFileReader();
		file.LoadString (str);
	}

	/// <summary>
	/// エラーメッセージを表示する
	/// </summary>
	public void ComandError(string text)
	{
		// Reports the file, the reader's current line, and the last command word in quotes,
		// followed by the given text.
		Debug.LogError ("ScriptError! " + LoadFilePath + " [Line:" + file.ReadLineNo + "] " + @"""" + LastLoadComand + @""" " + text);
	}

	/// <summary>
	/// スクリプトで使える変数リセット
	/// </summary>
	public void InitVariavleList()
    {
		VariavleList.Clear ();
	}

	/// <summary>
	/// 共通変数の初期化
	/// </summary>
	public static void InitGlobalVariavleList()
    {
		GlobalVariavleList.Clear();
	}

	/// <summary>
	/// 文字列置き換えリストを初期化
	/// </summary>
    public static void InitDefineList()
    {
        DefineList.Clear();
	}

	/// <summary>
	/// スクリプトで使える関数リセット
	/// </summary>
	public static void InitFunctionList()
    {
        FunctionName.Clear();
	}
    
	/// <summary>
	/// フラグに値をセット
	/// </summary>
	void SetFlag() {
		// The first argument is the operator and the second the integer; e.g. "*hp" with "+" and 5
		// adds 5 to flag hp. Replace strips every '*' from the command to form the flag name.
		string strs = LoadArgument (string.Empty);
		string name = LastLoadComand.Replace ("*", string.Empty);
		
		switch (strs) {
		case "=":
			SetFlag (name, LoadArgumentInt ());
			break;
		case "+":
			SetFlag (name, GetFlag(name) + LoadArgumentInt ());
			break;
		default:
			ComandError (string.Empty);
			break;
		}
	}

	/// <summary>
	/// フラグ値をプラス
	/// </summary>
	/// <returns>フラグの最終値</returns>
	private int AddFlag(string name, int data)
    {
        // Adds to an existing flag; a missing flag is created holding data, as if it had started
        // at 0, e.g. adding 5 to an unknown flag gives 5.
        for (int i = 0; i < FlagList.Count; ++i)
        {
            if (FlagList[i].FlagName == name)
            {
                FlagList[i].data += data;
                return FlagList[i].data;
            }
        }

		SetFlag(name, data);
		return data;
	}

	/// <summary>
	/// フラグを取得
	/// </summary>
	/// <returns>0=検索に失敗</returns>
	public int GetFlag(string name)
    {
		// Returns 0 both for a missing flag and for a flag that holds 0.
		for (int i = 0; i < FlagList.Count; ++i)
        {
			if(FlagList[i].FlagName == name)
            { 
				return FlagList[i].data;
			}
		}
		return 0;
	}

	/// <summary>
	/// フラグにデータを設定
	/// </summary>
	/// <returns>false=新規作成</returns>
	public bool SetFlag(string name, int data)
    {
		// Returns true when an existing flag was updated and false when a new one was created.
		for (int i = 0; i < FlagList.Count; ++i)
        {
			if(FlagList[i].FlagName == name)
            {
				FlagList[i].data = data;
				return true;
			}
		}
		
		FlagData fd = new FlagData(); 
		fd.FlagName = name;
		fd.data = data;
		FlagList.Add(fd);
		return false;
	}

	/// <summary>
	/// Same update-or-create rule as SetFlag; LoadArgument substitutes every define textually into
	/// each argument.
	/// </summary>
	public bool SetDefine(string name, string data)
    {
        for (int i = 0; i < DefineList.Count; ++i)
        {
            if (DefineList[i].name == name)
            {
                DefineList[i].data = data;
                return true;
            }
        }
        DefineData dd = new DefineData();
        dd.name = name;
        dd.data = data;
        DefineList.Add(dd);
        return false;
    }

	/// <summary>
	/// Returns null for an unknown name.
	/// </summary>
	public string GetDefine(string name)
    {
        for (int i = 0; i < DefineList.Count; ++i)
        {
            if (DefineList[i].name == name)
            {
                return DefineList[i].data;
            }
        }
        return null;
    }




	/// <summary>
	/// 足りない引数や余計な引数を終わり処理まで飛ばす
	/// </summary>
	public void NextComand()
    {
		// Does nothing once the terminating ';' has been read. Otherwise it reads words until one
		// contains ';'. An empty word means the input ended first, which is reported as an error.
		if (isArgumentFlag == false)
		{
			return;
		}
		
		string str = string.Empty;
		
		while (true)
		{
			//次の単語を読み込む
			str = file.ReadString();
			
			if(str == string.Empty)
            {
				ComandError(";?");
				break;
			}
			
			if(str.IndexOf(";") != -1)
			{
				break;
			}
		}
	}



    /// <summary>
    /// 次の引数を取得する
    /// </summary>
    public string LoadArgument(string AddBreak = "")
    {    
		if (isArgumentFlag == false)
		{
			ComandError(string.Empty);
			return string.Empty;
		}

		ArgumentCount++;
		
		// Reads up to the next ',', ';' or the extra break text; the terminator stays on the end
		// of the block and is stripped below.
		string Arg_String = file.ReadBlock(new string[]{",", ";", AddBreak});
		bool string_mode = false;
		int string_start = -1;
		
        //引数終了チェック
		if(Arg_String.Length > 0 && Arg_String[Arg_String.Length-1] == ';')
		{
			// ';' closes the argument list; any later LoadArgument call on this command reports an
			// error and returns "".
			IsArgumentFlag = false;
			Arg_String = Arg_String.Substring(0, Arg_String.Length - 1);
		}
		
        //引数チェック
		if(Arg_String.Length > 0 && Arg_String[Arg_String.Length-1] == ',')
		{
			Arg_String = Arg_String.Substring(0, Arg_String.Length - 1);
		}
		
        Arg_String = Arg_String.TrimEnd();
        Arg_String = Arg_String.TrimStart();

        // An empty argument returns at once, before any substitution.
        if(Arg_String.Length == 0)
        {
            return string.Empty;
        }

        //文字列で渡されたか調べる
		if(Arg_String[0] == '"')
		{
			string_mode = true;
		}
		else
		{
			string_mode = false;
		}
		
		// The first quote's position is recorded before every quote is removed; the '=' handling
		// below uses it to cut the text back to where the quote stood.
		string_start = Arg_String.IndexOf('"');
		Arg_String = Arg_String.Replace("\"", string.Empty);

        //文字列置き換えデータ変換
        for(int i = 0; i < DefineList.Count; ++i)
        {
            // Plain substring replacement, not whole words, applied in list order; text produced
            // by one define can be matched by a later one.
            Arg_String = Arg_String.Replace(DefineList[i].name, DefineList[i].data);
        }
        
        //フラグデータ変換
        for(int i = 0; i < FlagList.Count; ++i)
		{
			// Flags are referenced with a '*' prefix, e.g. "*hp" becomes "12" when flag hp holds
			// 12.
			Arg_String = Arg_String.Replace ("*" + FlagList[i].FlagName, string.Empty + FlagList[i].data);
		}
		
        //シーン変数データ変換
        for(int i = 0; i < GlobalVariavleList.Count; ++i)
        {
			// Global variables are replaced before file variables, so a name present in both lists
			// resolves to the global value.
			Arg_String = Arg_String.Replace ("" + GlobalVariavleList[i].name, string.Empty + GlobalVariavleList[i].data);
		}

        //ファイル変数データ変換
        for (int i = 0; i < VariavleList.Count; ++i)
        {
			Arg_String = Arg_String.Replace ("" + VariavleList[i].name, string.Empty + VariavleList[i].data);
		}

		if(GetData != null)
		{
			// Each pass finds the first "&(" that is not among the last two characters, reads type
			// up to '.' and index up to ')', and splices in GetData's result. For example,
			// "&(item.3)" becomes GetData("item", 3). Once a token closes, scanning does nothing
			// more, so one token is resolved per pass.
			while(true)
			{
				string type = string.Empty;
				string numss = string.Empty;
				int mode = 0;
				int type_start = 0;
				int end_start = 0;
				int index = 0;

				for(int i = 0; i < Arg_String.Length; ++i)
				{
					switch(mode)
					{
						case 0:
							if(i < Arg_String.Length - 2)
							{
								if(Arg_String[i] == '&' && Arg_String[i+1] == '(')
								{
									type_start = i;
									mode = 1;
									++i;
								}
							}
						break;

						case 1:
							if(Arg_String[i] == '.')
							{
								mode = 2;
							}
							else
							{
								type += Arg_String[i];
							}
						break;

						case 2:
							if(Arg_String[i] == ')')
							{
								end_start = i+1;
								mode = 3;

							}
							else
							{
								numss += Arg_String[i];
								// A number that runs to the end with no ')' is cleared, so
								// TryParse fails and the loop ends.
								if(i >= Arg_String.Length-1)
								{
									numss = string.Empty;
								}
							}
						break;
					}

				}

                // Stops when no "&(" was found or the index is not an integer, leaving any such
                // text unchanged.
                if (type != string.Empty && int.TryParse(numss, out index))
				{
					Arg_String = Arg_String.Substring(0, type_start) + GetData(type, index) + Arg_String.Substring(end_start);
				}
				else
				{
					break;
				}
			}
		}

        while (true)
        {
            bool SuccessFlag = false;

            // Finds the first "?(" and collects text from its '(' to the matching ')', counting
            // nesting, e.g. "?(a(b))" passes "(a(b))". The span from '?' to that ')' is replaced
            // by bsText.GetCheckString's result, and the search repeats.
            for (int i = 0; i < Arg_String.Length - 1; ++i)
            {
                if (Arg_String[i] == '?' && Arg_String[i + 1] == '(')
                {
                    string str = string.Empty;
                    int c = 0;
                    for (int j = i + 1; j < Arg_String.Length; ++j)
                    {
                        str += Arg_String[j];
                        if (Arg_String[j] == '(')
                        {
                            ++c;
                            continue;
                        }
                        if (Arg_String[j] == ')')
                        {
                            --c;
                            if (c <= 0)
                            {
                                Arg_String = Arg_String.Substring(0, i) + bsText.GetCheckString(str) + Arg_String.Substring(j + 1);
                                SuccessFlag = true;
                                break;
                            }
                        }
                    }
                    // Only the first "?(" is tried per pass; if it never closes, SuccessFlag stays
                    // false and expansion stops.
                    break;
                }
            }

            if (!SuccessFlag) break;
        }

		//文字列で取得していない場合
		if(!string_mode)
		{
			//先頭の代入記号を取り除く
			if(Arg_String[0] == '=' && Arg_String.Length > 1 && Arg_String[1] != '=')
			{
				// A single leading '=' is dropped, e.g. "=5" gives "5"; "==" is kept for
				// comparisons.
				Arg_String = Arg_String.Substring(1);
                if (string_start != -1)
                {
                    // For = "abc", quote removal gives "= abc" with the quote recorded at 2;
                    // dropping '=' gives " abc", and cutting at 2 - 1 gives "abc".
                    Arg_String = Arg_String.Substring(string_start - 1);
                }
                else
                {
                    Arg_String = Arg_String.TrimStart();
                }
			}

			//計算式なら数値に変換する(比較式はそのまま)
			if(Arg_String.IndexOf(" + ", 1) != -1 || Arg_String.IndexOf(" - ", 1) != -1 ||
                Arg_String.IndexOf(" * ", 1) != -1 || Arg_String.IndexOf(" / ", 1) != -1 || 
                Arg_String.IndexOf(" % ", 1) != -1)
			{
                // Only operators with a space on each side, found from index 1 onward, count as
                // arithmetic, and any '=', '>' or '<' keeps the text as a comparison. Otherwise,
                // for example, "3 + 4" is replaced by the text of bsText.strtonum's result.
                if (Arg_String.IndexOf("=") == -1 && Arg_String.IndexOf(">") == -1 && Arg_String.IndexOf("<") == -1)
                {
                    Arg_String = string.Empty + bsText.strtonum(Arg_String);
                }
			}
		}

        // Every argument, quoted or not, ends with this final bsText.GetString pass.
        return bsText.GetString(Arg_String);
    }

    /// <summary>
    /// 真偽値を取得
    /// </summary>
    public bool LoadArgumentBool()
    {
		string strs = LoadArgument();
		// Only the exact lowercase words are accepted; anything else is reported and read as
		// false.
		if(strs == "true")
		{
			return true;
		}
		else if(strs == "false")
		{
			return false;
		}
		
		ComandError(ArgumentCount + "つ目の引数 true or false ?");
		return false;
    }

	/// <summary>
	/// 数値を取得
	/// </summary>
	public int LoadArgumentInt()
    {
		int num = 0;
		
		// Anything int.TryParse rejects, such as "12a" or "", is reported and read as 0.
		if(int.TryParse(LoadArgument(), out num))
		{
			return num;
		}

		ComandError(ArgumentCount + "つ目の引数 数値?");
		return 0;
	}
	
	/// <summary>
	/// 指定の場所にジャンプ
	/// </summary>
	public void Goto(string name)
    {
		// Labels appear in scripts as "<name>"; the seek target is that exact text.
		file.SetSeek("<" + name + ">", true);
	}

	/// <summary>
	/// 指定の場所を前方からサーチして、現在地からジャンプ
	/// </summary>
	public void GotoFront(string name)
    {
		file.SetSeekFront("<" + name + ">", true);
	}

	/// <summary>
	/// 変数の検索
	/// </summary>
	public string GetVariable(string name)
    {
		// Returns null for an unknown name.
		for(int i = 0; i < VariavleList.Count; ++i)
        {
			if(VariavleList[i].name == name)
            {
				return VariavleList[i].data;
			}
		}
		return null;
	}

	/// <summary>
	/// 変数に値を入れる
	/// </summary>
	public void SetVariable(string name, string data)
    {
		for(int i = 0; i < VariavleList.Count; ++i)
        {
			if(VariavleList[i].name == name)
            {
				VariavleList[i].data = data;
				return;
			}
		}
		
		//変数がなければ新しく作る
		VariableData vd = new VariableData();
		vd.name = name;
		vd.data = data;
		VariavleList.Add(vd);
	}

	/// <summary>
	/// グローバル変数に値を入れる
	/// </summary>
	public void SetGlobalVariable(string name, string data)
    {
		for(int i = 0; i < GlobalVariavleList.Count; ++i)
        {
			if(GlobalVariavleList[i].name == name)
            {
				GlobalVariavleList[i].data = data;
				return;
			}
		}
		
		//変数がなければ新しく作る
		VariableData vd = new VariableData();
		vd.name = name;
		vd.data = data;
		GlobalVariavleList.Add(vd);
	}

	/// <summary>
	/// グローバル変数の値を取得
	/// </summary>
	public string GetGlobalVariable(string name)
    {
		for(int i = 0; i < GlobalVariavleList.Count; ++i)
        {
			if(GlobalVariavleList[i].name == name)
            {
				return GlobalVariavleList[i].data;
			}
		}
		return null;
	}

	/// <summary>
	/// 変数に引数の値を設定する
	/// </summary>
	void SetVariable()
    {
		string strs = LoadArgument();
		
		//$をつけていたら、グローバル変数に設定する
		if(LastLoadComand[1] == '$')
        {
			SetGlobalVariable(LastLoadComand, strs);
		}
        else
        {
			SetVariable(LastLoadComand, strs);
		}

	}

	/// <summary>
	/// デバッグで使う機能
	/// 各種データの確認を行います
	/// </summary>
	public void DebugLog()
    {
		Debug.Log("------------------------------------------------------");
		for(int i = 0; i < DefineList.Count; ++i)
        {
			Debug.Log("define:" + DefineList[i].name + " = " + DefineList[i].data);
		}
		
		for(int i = 0; i < FunctionName.Count; ++i)
        {
			Debug.Log("SetFunction:" + FunctionName[i]);
		}
		
		for(int i = 0; i < VariavleList.Count; ++i)
        {
			Debug.Log(VariavleList[i].name + " = " + VariavleList[i].data);
		}
		for(int i = 0; i < GlobalVariavleList.Count; ++i)
        {
			Debug.Log(GlobalVariavleList[i].name + " = " + GlobalVariavleList[i].data);
		}
		for(int i = 0; i < FlagList.Count; ++i)
        {
			Debug.Log(FlagList[i].FlagName + " = " + FlagList[i].data);
		}
		Debug.Log("------------------------------------------------------");
	}

	/// <summary>
	/// スクリプトから命令を取ってくる
	/// </summary>
	public string LoadComand()
    {
		// After the end is reached, every further call returns null.
		if (scriptEnd)
		{
			return null;
		}
		
		if (isArgumentFlag)
		{
			// The previous command left arguments unread; this is reported but reading continues.
			ComandError(";?");
		}
		
		lastLoadComand = file.ReadString();
		// An empty word means the input is exhausted.
		if(lastLoadComand.Length == 0)
		{
			scriptEnd = true;
			return "ScriptEnd";
		}
		
		// A command word ending in ';' takes no arguments.
		if(lastLoadComand[lastLoadComand.Length-1] == ';')
		{
			IsArgumentFlag = false;
			lastLoadComand = lastLoadComand.Substring(0, lastLoadComand.Length-1);
		}
		else
		{
			IsArgumentFlag = true;
			ArgumentCount = 0;
		}
		
		string name;

        // Each built-in below is carried out here and yields null, so the caller only receives
        // "ScriptEnd" or commands it must handle itself.
        switch (LastLoadComand)
        {
        case "":
        case "ScriptEnd":
			scriptEnd = true;
			return "ScriptEnd"; 
            
        case "Goto":
			Goto(LoadArgument());
			break;
            
        case "GotoFront":
			GotoFront(LoadArgument());
			break;
            
        case "SetFlag":
			SetFlag(LoadArgument(), LoadArgumentInt());
			break;
            
        case "AddFlag":
			AddFlag(LoadArgument(), LoadArgumentInt());
			break;
            
        case "GotoFlag":
			// Jumps to the label "<GotoFlag_" plus the argument plus ">".
			Goto("GotoFlag_" + LoadArgument());
			break;
            
        case "if":
			// The first argument is the label, the second the condition; when bsText.Checkif
			// accepts the condition, the jump searches for the label from the front.
			name = LoadArgument();
			if (bsText.Checkif(LoadArgument()))
				GotoFront(name);
			break;
			
        case "SetFunction":
			FunctionName.Add(LoadArgument());
			break;
            
        case "SetFps":
			break;
            
        case "define":
			SetDefine(LoadArgument(), LoadArgument());
			break;
            
        case "DebugLog":
			DebugLog();
			break;
            
        default:
            // '$' words assign a variable and '*' words update a flag. Registered function names
            // and unrecognized words are returned to the caller, and "<label>" words are skipped.
            if (LastLoadComand[0] == '$')
            { 
                SetVariable();
            }
            else if (LastLoadComand[0] == '*')
            {
                SetFlag();
            }
            else
            {
                //親で定義された関数だった場合呼ぶ
                if (FunctionName.IndexOf(LastLoadComand) != -1)
                {
                    return LastLoadComand;
                }
                    //<XXX>はサブルーチン
                else if (LastLoadComand[0] == '<' && LastLoadComand[LastLoadComand.Length - 1] == '>')
                {
                    //サブルーチンは自動で条件分岐をオフにする
                    IsArgumentFlag = false;
                }
                else
                { 
                    return LastLoadComand;
                }
            }
            break;
        }
        
		return null;
	}

	/// <summary>
	/// Receives the type text and parsed index from an "&amp;(type.index)" token and returns the
	/// replacement text.
	/// </summary>
	public delegate string GetDataDelegate(string type, int index);

	/// <summary>
	/// 実行時に作成されるフラグのデータ
	/// </summary>
	private class FlagData
    {
		public string FlagName;
		public int data;
	}

	/// <summary>
	/// 変数データの構造体
	/// </summary>
	private class VariableData
    {
		public string name;
		public string data;
	}	

	//文字列置き換えデータの構造体
	private class DefineData
    {
		public string name;
		public string data;
	}
}
