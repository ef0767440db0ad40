/*
 * Detects the encoding of Japanese text bytes and rewrites Shift_JIS or ASCII files as UTF-8.
 * GetCode checks, in order, for binary or UTF-16 data, then plain ASCII, then ISO-2022-JP escape
 * sequences. Otherwise it scores the bytes against Shift_JIS, EUC-JP and UTF-8 byte patterns and
 * returns the strict winner. FileEncodeToUtf8 converts a file only when that detection yields
 * ASCII or Shift_JIS.
 */
using System;
using System.IO;
using System.Text;


public static class bsTextCode
{
	public static bool FileEncodeToUtf8( string path )
	{
		bsFile file = new bsFile();
		file.FolderType = bsFolderType.Full;
		System.Text.Encoding sjisEnc =   Encoding.GetEncoding("shift_jis");
	    System.Text.Encoding utfEnc =   Encoding.UTF8;
		
		file.Open( path , bsFileOpenMode.Read );
		Encoding code = GetCode( File.ReadAllBytes(path) );
		// Any other result, including null from an unknown or tied detection, leaves the file
		// untouched and returns false.
		if( code != Encoding.ASCII && !sjisEnc.Equals( code ) )
		{
			file.Close();
			return false;
		}
		file.Close();

		// The whole file is decoded as Shift_JIS before being written back.
		StreamReader sr = new StreamReader( path, sjisEnc  );
		string inStr = sr.ReadToEnd();
		    //UTF-8に変換
		inStr = utfEnc.GetString(Encoding.Convert( sjisEnc , utfEnc , sjisEnc.GetBytes(inStr)));
		sr.Close();
		
		file.Open( path , bsFileOpenMode.Write );
		file.WriteString( inStr );
		file.Close();
		bsDebug.Log(path + " UTF8に変換しました");
		return true;
	}

	public static Encoding GetCode(byte[] bytes)
	{
	    int len = bytes.Length;
		byte b1, b2, b3, b4;
	    bool error = false;
		for (int i = 0; i < len; i++)
		{
			b1 = bytes[i];
			// Bytes 0x00–0x06, 0x7F and 0xFF mark binary data. A 0x00 followed by a byte of 0x7F
			// or less is taken as UTF-16 and returned at once.
			if ((b1 <= 0x06 || b1 == 0x7f || b1 == 0xff))
			{
				//'binary'
				error = true;
				if (b1 == 0x00 && i < len - 1 && bytes[i + 1] <= 0x7f)
				{
					// smells like raw unicode
					return System.Text.Encoding.Unicode;
				}
			}
		}
		if (error)
			return null;

		bool asc = true;
		// An empty array passes this loop, so it is reported as ASCII.
		for (int i = 0; i < len; i++)
		{
			b1 = bytes[i];
			if (b1 == ESCAPE || 0x80 <= b1)
			{
				asc = false;
				break;
			}
		}
		// smells like ascii
		if (asc)
			return System.Text.Encoding.ASCII; //"ASCII";

		//jis
		for (int i = 0; i < len - 2; i++)
		{
			b1 = bytes[i];
			b2 = bytes[i + 1];
			b3 = bytes[i + 2];

			// Each recognised ISO-2022-JP escape sequence returns code page 50220.
			if (b1 == ESCAPE)
			{
				if (b2 == DOLLAR && b3 == AT)
					//マーカー
					return Encoding.GetEncoding(50220);
				if (b2 == DOLLAR && b3 == B)
					//新JIS
					return Encoding.GetEncoding(50220);
				if (b2 == (byte)'(')
				{
					if (b3 == J || b3 == B)
						//JIS_X_0201_1976_K
						return Encoding.GetEncoding(50220);
				}

				if (b2 == (byte)'(' && b3 == I)
					//半角カタカナ
					return Encoding.GetEncoding(50220);

				// GB2312は使われないのでチェックしない
				if (i < len - 3)
				{
					b4 = bytes[i + 3];
					if (b2 == DOLLAR && b3 == (byte)'(' && b4 == (byte)'D')
						return Encoding.GetEncoding(50220);
					if (i < len - 5 &&
						b2 == AND && b3 == AT && b4 == ESCAPE &&
						bytes[i + 4] == DOLLAR && bytes[i + 5] == B)
						//JIS_X_0208_1990
						return Encoding.GetEncoding(50220);
				}
			}
		}
		// should be euc|sjis|utf8
		int sjis = 0;
		int euc = 0;
		int utf8 = 0;
		// Each scan counts the bytes covered by its encoding's multibyte patterns and skips past
		// every match. Example: UTF-8 bytes E3 81 82 score 2 for Shift_JIS, 0 for EUC and 3 for
		// UTF-8, so UTF-8 wins.
		for (int i = 0; i < len - 1; i++)
		{
			b1 = bytes[i];
			b2 = bytes[i + 1];
			if (((0x81 <= b1 && b1 <= 0x9f) || (0xe0 <= b1 && b1 <= 0xfc)) &&
				((0x40 <= b2 && b2 <= 0x7e) || (0x80 <= b2 && b2 <= 0xfc)))
			{
				//SJIS_C
				sjis += 2;
				i++;
			}
		}

		for (int i = 0; i < len - 1; i++)
		{
			b1 = bytes[i];
			b2 = bytes[i + 1];
			if (((0xa1 <= b1 && b1 <= 0xfe) && (0xa1 <= b2 && b2 <= 0xfe)) ||
				(b1 == 0x8e && (0xa1 <= b2 && b2 <= 0xdf)))
			{
				//EUC_C
				//EUC_KANA
				euc += 2;
				i++;
			}
			else if (i < len - 2)
			{
				b3 = bytes[i + 2];
				if (b1 == 0x8f && (0xa1 <= b2 && b2 <= 0xfe) &&
					(0xa1 <= b3 && b3 <= 0xfe))
				{
					//EUC_0212
					euc += 3;
					i += 2;
				}
			}

		}
		for (int i = 0; i < len - 1; i++)
		{
			b1 = bytes[i];
			b2 = bytes[i + 1];
			if ((0xc0 <= b1 && b1 <= 0xdf) && (0x80 <= b2 && b2 <= 0xbf))
			{
				//UTF8
				utf8 += 2;
				i++;
			}
			else if (i < len - 2)
			{
				b3 = bytes[i + 2];
				if ((0xe0 <= b1 && b1 <= 0xef) && (0x80 <= b2 && b2 <= 0xbf) &&
					(0x80 <= b3 && b3 <= 0xbf))
				{
					//UTF8
					utf8 += 3;
					i += 2;
				}
			}
		}
		if (euc > sjis && euc > utf8)
			//EUC
			return System.Text.Encoding.GetEncoding(51932);
		else if (sjis > euc && sjis > utf8)
			//SJIS
			return System.Text.Encoding.GetEncoding("Shift_JIS");
		else if (utf8 > euc && utf8 > sjis)
			//UTF8
			return System.Text.Encoding.UTF8;

		// A tie for the top score, including all zero, returns null.
		return null;
	}

	/// <summary>ISO-2022-JP</summary>
	const byte ESCAPE = 0x1b;   // ESCAPE
	const byte DOLLAR = 0x24;   // $
	const byte AT = 0x40; // @
	const byte AND = 0x26;//&
	const byte B = 0x42;   // B
	const byte J = 0x4a;   // J
	const byte I = 0x49;   // I
}
