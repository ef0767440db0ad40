/*
 * Text utilities for the game's scripts: a global table of substring replacements, a walker that
 * cuts text to a given number of visible characters while keeping rich-text tags balanced, and a
 * small expression engine. `strtonum` evaluates integer arithmetic with parentheses, `Checkif`
 * evaluates comparison chains joined by `&&`/`||`, and `GetCheckString` picks one branch of a
 * `(condition?a:b)` string. Every `GetString` overload first applies the replacement table, so
 * pairs registered with `SetString` affect all later text output.
 */
using UnityEngine;
using System.Collections.Generic;

public static class bsText
{
	/// <summary>
	/// Parallel lists: entry i of ChangeStringSrc is replaced by entry i of ChangeString; SetString
	/// keeps them aligned by always appending to both together.
	/// </summary>
	static List<string> ChangeStringSrc = new List<string>();
	static List<string> ChangeString = new List<string>();
	public static void SetString(string src,string copy)
	{
		ChangeStringSrc.Add(src);
		ChangeString.Add(copy);
	}
	
	//文字列の置き換え(署名・タイトルコール・リソース名称の変換)
	public static string GetString( string str )
	{
		// Pairs are applied in registration order, each to the output of the previous one, so a
		// later pair can rewrite text produced by an earlier pair.
		string ret = str;
		for( int i=0 ; i<ChangeStringSrc.Count ; i++ )
		{
			ret = ret.Replace(ChangeStringSrc[i],ChangeString[i]);
		}
		return ret;
	}

	static Dictionary<string,int> strzenkaku;
	static Dictionary<string,int> strhankaku;
	static Dictionary<string,int> codeSJIS;

	//デバッグに使っているだけ
	public static string GetBinaryString( string str , int precise = 10 )
	{
		string ret = string.Empty;
		int len = str.Length;
		int code = 0;
		for( int i = 0 ; i < len ; i ++ )
		{
			// Characters at indices 0, precise, 2*precise and so on are XORed with 13; every other
			// character is copied unchanged.
			if( i%precise == 0 )
			{
				code = str[i];
				code ^= 13 ;
				ret = ret + string.Empty + (char)code ;
				continue;
			}
			ret += str[i];
		}
		return ret;
	}
	
	public static bool isZenkaku(string str)
	{
		// True only when every character takes two bytes in Shift_JIS, e.g. "ab" encodes to 2
		// bytes, not 4, so it returns false.
		int ret = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(str);
		return ret == str.Length*2;
	}
	
	public static bool CheckText( string src , int index )
	{
		bool ret = false;
		// The flag toggles at each double quote, so it reports whether position index lies inside
		// a quoted span; a quote at index itself counts as already toggled, and an index past the
		// end gives false.
		for( int i = 0 ; i < src.Length; i++ )
		{
			if( src[i] == '"' )
				ret = ! ret;
			if( i == index )
				return ret;
		}
		return false;
	}
	
	public static string GetStringSrc( string str )
	{
		// Passing html false drops every tag, and the limit of str.Length visible characters
		// normally lets the whole replaced text through.
		return GetString( str , str.Length , false , false );
	}
	
	/// <summary>
	/// Returns at most index visible characters (-1 means no limit), with tags not counted.
	/// Recognised start tags push their closing tag onto the front of colorEnd, so a cut-off result
	/// can be closed in nesting order. Example: "&lt;b&gt;abc&lt;/b&gt;" with index 2 and html true
	/// gives "&lt;b&gt;ab" plus "&lt;/b&gt;".
	/// </summary>
	public static string GetString( string src , int index , bool html , bool isColor = true )
	{
		string ret = string.Empty;
		string tmp = string.Empty;
		int length = 0;
		
		string colorEnd = string.Empty;
		bool EndTag = false;
		string str = string.Empty;
		string srcString = GetString( src );
		for( int i = 0 ; i < srcString.Length ; i++ )
		{
			tmp = srcString.Substring(i,1);
			//HTMLタグの特殊処理
			if( tmp == "<" && srcString.IndexOf( ">" , i ) != -1 )
			{
				// A tag counts as a start tag unless a '/' appears anywhere inside it; the inner
				// loop consumes the whole tag up to '>'.
				EndTag = true;
				str = string.Empty;
				while( true )
				{
					tmp = srcString.Substring(i,1);
					str += tmp;
					if( tmp == "/" )
						EndTag = false;
					if( tmp == ">" )
						break;
					i++;
				}
				if( EndTag )//htmlスタートタグ
				{
					// Tests run in this order, so a color tag is matched before the shorter "<i"
					// and "<b" prefixes. A color tag is neither emitted nor pushed unless both
					// html and isColor are set, which keeps its later end tag from matching.
					if( str.IndexOf("<color",0) != -1 )
					{
						if( html && isColor )
						{
							ret += str;
							colorEnd = "</color>" + colorEnd;
						}
					}
					else if( str.IndexOf("<i",0) != -1 )
					{
						colorEnd = "</i>" + colorEnd;
						if( html )
							ret += str;
					}
					else if( str.IndexOf("<b",0) != -1 )
					{
						colorEnd = "</b>" + colorEnd;
						if( html )
							ret += str;
					}
					else if( str.IndexOf("<size",0) != -1 )
					{
						colorEnd = "</size>" + colorEnd;
						if( html )
							ret += str;
					}
				}
				else//htmlエンドタグ
				{
					if( html )
					{
						// An end tag is emitted only when it matches the innermost pending closing
						// tag; it is then popped, and any other end tag is dropped.
						if( colorEnd.StartsWith( str ) )
						{
							ret += str;
							colorEnd = colorEnd.Substring( str.Length );
						}
					}
				}
			}
			else
			{
				ret += tmp;
				length ++;
			}
			// Pending closing tags are appended only in html mode, so a cut inside "<i>" still
			// yields well-formed markup.
			if( index != -1 && length >= index )
				return html ? ret + colorEnd : ret;
		}
		return ret;
	}
	
	public static int strtonum( string src )
	{
		// Each pass evaluates the innermost group (the last "(" and the first ")" after it),
		// writes the number back into the text and repeats. A pass with no parentheses evaluates
		// the rest and ends the loop.
		bsFileReader br = new bsFileReader();
		int num = 0;
		string tmpStr = src;
		List<int> numlist = new List<int>();
		while( true )
		{
		
		int slast = tmpStr.LastIndexOf("(");
		int elast;
		if( slast != -1 )
		{
			elast = tmpStr.IndexOf(")", slast);
		}else{
			elast = -1;
		}
		if( slast != -1 && elast != -1 )
		{
			br.LoadString( tmpStr.Substring( slast + 1 , elast - slast - 1 ) );
		}else{
			br.LoadString( tmpStr );
		}
		numlist.Clear();
		// + and - open a new term, while *, / and % act on the last term, so multiplication binds
		// tighter: tokens 2 + 3 * 4 give terms [2,3], then [2,12], which sum to 14.
		numlist.Add( br.ReadInt() );
		string str;
		int pos;
		while( true )
		{
			str = br.ReadString();
			if( str == string.Empty )
				break;
			pos = br.ReadInt();
			switch(str)
			{
				case "+":
					numlist.Add(pos);
					break;
				case "-":
					numlist.Add(-pos);
					break;
				case "*":
					numlist[numlist.Count-1] *= pos;
					break;
				case "/":
					numlist[numlist.Count-1] /= pos;
					break;
				case "%":
					numlist[numlist.Count-1] %= pos;
					break;
			}
		}
		num = 0;
		for(int i = 0 ; i < numlist.Count ; i ++)
			num += numlist[i];
		if( slast != -1 && elast != -1 )
		{
			// Splices the result in place of the group. The length test appends text only when
			// something follows ")", e.g. "(1 + 2) * 3" becomes "3 * 3".
			tmpStr = tmpStr.Substring( 0 , slast ) + num + ((tmpStr.Length-1 > elast) ? tmpStr.Substring( elast + 1 ): string.Empty );
		}else{
			break;
		}
	
		}
		return num;
	}
	
	public static bool Checkif( string str )
	{
		// ret begins true and any failed comparison clears it, so clauses joined by && must all
		// hold. "||" resets a false ret to true, and a true ret before "||" sets `or`, which
		// forces a true result whatever follows.
		bsFileReader br = new bsFileReader();
		br.LoadString(str);
		
		bool ret = true;
		bool or = false;
		string strl;
		string strr;
		
		string ope1 = string.Empty;
		string ope2 = string.Empty;
		
		while(true)
		{
			
			strl = string.Empty;
			while(true)
			{
				// Collects alternating operand and operator tokens until the next token is a
				// comparison or logic operator or input ends; the collected expression is then
				// reduced with strtonum.
				strl = strl + " " + br.ReadString();
				ope2= br.PeekString();
				if( ope2 == string.Empty || ope2 == "==" || ope2 == ">" || ope2 == "<" || ope2 == ">=" || ope2 == "<=" || ope2 == "!=" || ope2 == "&&" || ope2 == "||" )
					break;
				strl = strl + " " + br.ReadString();
			}
			strl = string.Empty + bsText.strtonum(strl);
			ope1 = br.ReadString();
			strr = string.Empty;
			while(true)
			{
				strr = strr + " " + br.ReadString();
				ope2= br.PeekString();
				if( ope2 == string.Empty || ope2 == "==" || ope2 == ">" || ope2 == "<" || ope2 == ">=" || ope2 == "<=" || ope2 == "!=" || ope2 == "&&" || ope2 == "||" )
					break;
				strr = strr + " " + br.ReadString();
			}
			
			strr = string.Empty + bsText.strtonum(strr);
				
			// An unknown or empty operator leaves ret unchanged for this clause.
			switch(ope1)
			{
				case "==":
					if( int.Parse(strl) != int.Parse(strr) )
						ret = false;
					break;
				case "!=":
					if( int.Parse(strl) == int.Parse(strr) )
						ret = false;
					break;
				case ">=":
					if( int.Parse(strl) < int.Parse(strr) )
						ret = false;
					break;
					
				case "<=":
					if( int.Parse(strl) > int.Parse(strr) )
						ret = false;
					break;
					
				case ">":
					if( int.Parse(strl) <= int.Parse(strr) )
						ret = false;
					break;
					
				case "<":
					if( int.Parse(strl) >= int.Parse(strr) )
						ret = false;
					break;
					
			}
			ope1 = br.ReadString();
			if(ope1 == string.Empty )
				break;
			switch(ope1)
			{
				case "&&":
					break;
				// Example "1 == 2 || 3 == 3": the first clause clears ret, "||" restores it, and
				// the second clause holds, so the result is true.
				case "||":
					if( ! ret )
					{
						ret = true;
					}else{
						or = true;
					}
					break;
			}
		}
		
		if( or || ret)
		{
			return true;
		}
		return false;
	}
	
	public static string GetCheckString( string str )
	{
		string ret = str;
		// Only text wrapped in parentheses is treated as a conditional; anything else comes back
		// unchanged.
		if( ret[0] != '(' || ret[ret.Length-1] != ')' )
			return str;
		string ifText1 = string.Empty;
		string ifText2 = string.Empty;
		string ifText3 = string.Empty;
		int countStep = 0;
		// Splits the inner text at the first '?' and the next ':', so "(c?a:b)" gives "c", "a" and
		// "b"; later ':' characters stay in the third part.
		for( int i = 1 ; i < ret.Length-1 ; i ++ )
		{
			switch( countStep )
			{
			case 0:
				if( ret[i] == '?' )
				{
					countStep = 1;
					break;
				}else
					ifText1 += ret[i];
				break;
			case 1:
				if( ret[i] == ':' )
				{
					countStep = 2;
					break;
				}else
					ifText2 += ret[i];
				break;
			case 2:
				ifText3 += ret[i];
				break;
			}
		}

		
		if(Checkif( ifText1 ))
			return ifText2;
		else
			return ifText3;
	}

	public static float FloatCut(float f , int count)
	{
		// b becomes 1 at the dot and grows by one per following character, so count includes the
		// dot: 3.14159 with count 3 stops at "3.14".
		string str = f.ToString();
		string cutStr = string.Empty;
		int b = 0;
		for( int i = 0 ; i < str.Length ; i ++ )
		{
			cutStr += str[i];
			if( str[i] == '.' )
				b ++;
			else
			if( b > 0 )
				b ++;
			if( b >= count )
				break;
		}
		return float.Parse( cutStr );
	}


}
