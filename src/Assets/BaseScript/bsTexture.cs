/*
 * Texture support: an atlas builder, a per-texture record, and a wrapper that generates polygon
 * masks. Textures are registered with AddTexture, then CreatePackingTexture packs them into one
 * Unity texture and stores each source's pixel rectangle in its bsPackingTextureData. Those
 * records are later found by source texture reference. bsTexture holds a texture plus its grid
 * cell counts and can draw a white mask whose alpha marks the inside of a polygon.
 */
using UnityEngine;
using System.Collections.Generic;

public class bsPackingTexture
{
	Texture2D packingTexture;
	int textureCount = 0;
	List<bsPackingTextureData> textureDataList = new List<bsPackingTextureData>();
	
	public Texture2D PackingTexture{ get{ return packingTexture; } }
	public int TextureCount{ get{ return textureCount; } }
	
	/// <summary>
	/// Matches by object reference and returns the first registered entry for that texture, or
	/// null.
	/// </summary>
	public bsPackingTextureData GetPackingTextureData( Texture2D texture )
	{
		for(int i = 0 ; i < textureDataList.Count ; i ++ )
		{
			if( textureDataList[i].texture == texture )
			{
				return textureDataList[i];
			}
		}
		return null;
	}
	
	public void AddTexture( Texture2D texture, int TextureCountX , int TextureCountY )
	{
		bsPackingTextureData d = new bsPackingTextureData();
		d.texture = texture;
		d.TextureCountX = TextureCountX;
		d.TextureCountY = TextureCountY;
		textureDataList.Add(d);
	}
	
	public void AddTexture( bsTextureSettingScript texture )
	{
		AddTexture(texture.texture,texture.TextureCountX,texture.TextureCountY);
	}
	
	/// <summary>
	/// Must run after all AddTexture calls; with no textures registered it returns and leaves any
	/// earlier atlas in place.
	/// </summary>
	public void CreatePackingTexture( FilterMode filterMode )
	{
		if( textureDataList.Count == 0 )
			return;
		packingTexture = new Texture2D(1,1);
		Texture2D[] texArray = new Texture2D[textureDataList.Count];
		for( int i = 0; i< textureDataList.Count ; i++ )
			texArray[i] = textureDataList[i].texture;
		// Unity returns normalised rectangles in input order, so rectArray[i] belongs to
		// textureDataList[i]. Padding is 1 pixel and the atlas is capped at 8192.
		Rect[] rectArray = packingTexture.PackTextures( texArray , 1 , 8192 );
		if( packingTexture.width > 2048 || packingTexture.height > 2048 )
			bsDebug.LogWarning("PackingTextureのサイズが2048を超えています");
		packingTexture.filterMode = filterMode;
		packingTexture.wrapMode = TextureWrapMode.Clamp;
		
		for( int i = 0; i < texArray.Length ; i ++ )
		{
			// Normalised rectangles are converted to pixels: in a 512-wide atlas, rect.x 0.25
			// becomes x 128.
			textureDataList[i].x = (int)(packingTexture.width * rectArray[i].x);
			textureDataList[i].y = (int)(packingTexture.height * rectArray[i].y);
			textureDataList[i].w = (int)(packingTexture.width * rectArray[i].width);
			textureDataList[i].h = (int)(packingTexture.height * rectArray[i].height);
		}
		textureCount = texArray.Length;
		texArray = null;
		Resources.UnloadUnusedAssets();
	}
}

public class bsPackingTextureData
{
	Texture2D packTexture;
	/// <summary>
	/// Setting a texture copies its size into w and h, which CreatePackingTexture later replaces
	/// with atlas pixel sizes. A null texture keeps the old sizes.
	/// </summary>
	public Texture2D texture{ get{ return packTexture; } set{ packTexture = value;
		if( packTexture == null)return;
		textureWidth = packTexture.width;
		textureHeight = packTexture.height;
	} }
	public int x{ get{ return textureX; } set{textureX= value;}}
	public int y{ get{ return textureY; } set{textureY= value;}}
	public int w{ get{ return textureWidth; } set{textureWidth= value;}}
	public int h{ get{ return textureHeight; } set{textureHeight= value;}}
	int textureX,textureY,textureWidth,textureHeight;
	
	int textureCountX = 1;
	int textureCountY = 1;
	public int TextureCountX { get{return textureCountX;} set{textureCountX = value;} }
	public int TextureCountY { get{return textureCountY;} set{textureCountY = value;} }
}

//--------------------------------------------------------------
//テクスチャ管理
//--------------------------------------------------------------
public class bsTexture
{
	Texture2D textureData;
	int textureCountX = 1;
	int textureCountY = 1;

	public bsTexture(){}
	public bsTexture( Texture2D t,int CountX,int CountY ){ LoadTexture( t , CountX , CountY ); }
	public bsTexture( Texture2D t ){ LoadTexture( t ); }
	public bsTexture( string TexturePath ){ LoadTexture( TexturePath ); }
	public bsTexture( string TexturePath,int CountX,int CountY ){ LoadTexture( TexturePath , CountX , CountY); }

	/// <summary>
	/// Passing -1 for both sizes derives them from the points as max plus min. Points (10,10),
	/// (50,10) and (30,40) give 60 by 50, leaving the minimum offset as a margin on both sides.
	/// </summary>
	public static Texture2D CreateTriangle( Vector2[] points ,int width , int height)
	{
		int w,h;
		if( width == -1 && height == -1)
		{
			int minX = -1;
			int minY = -1;
			int maxX = -1;
			int maxY = -1;
			for( int i = 0 ; i < points.Length ; i ++ )
			{
				if( minX == -1 || minX > points[i].x )
					minX = (int)points[i].x;
				if( maxX == -1 || maxX < points[i].x )
					maxX = (int)points[i].x;
				if( minY == -1 || minY > points[i].y )
					minY = (int)points[i].y;
				if( maxY == -1 || maxY < points[i].y )
					maxY = (int)points[i].y;
			}
			w = maxX + minX;
			h = maxY + minY;
		}else{
			w = width;
			h = height;
		}
		Texture2D t = new Texture2D( w , h ,TextureFormat.ARGB32,false);
		for( int i = 0 ; i < t.width ; i ++ )
		for( int j = 0 ; j < t.height ; j ++ )
		{
			// Texture rows start at the bottom, so row j is written at height-j-1, which measures
			// point y downward from the top.
			t.SetPixel(i ,t.height-j-1 , new Color( 1.0f,1.0f,1.0f, isPointInTriangle(new Vector2(i,j),points)?1.0f:0.0f  ) );
		}
		t.Apply();
		return t;
	}

	/// <summary>
	/// Accepts any polygon, not only triangles. The first pass returns true for points lying
	/// exactly on an edge, using exact float comparison. The second pass is an even-odd ray cast,
	/// toggling c for each edge crossed to the right of p.
	/// </summary>
	private static bool isPointInTriangle( Vector2 p, Vector2[] point ) {
		int i, j;
		bool c;
		int npol = point.Length;
	
		//線上も判定を付ける場合
		for (i = 0, j = npol - 1; i < npol; j = i++)
		{
			if (point[i].y == point[j].y && p.y == point[i].y)
			{ //水平線の判定
				if ( (point[i].x <= p.x && p.x <= point[j].x) || (point[j].x <= p.x && p.x <= point[i].x))
				{
					return true;
				}
			}
			if (point[i].y != point[j].y)
			{ //辺の上にある場合
				if ((point[i].y <= p.y && p.y <= point[j].y) || (point[j].y <= p.y && p.y <= point[i].y)) {
					if ( p.x == (point[j].x - point[i].x) * (double)(p.y - point[i].y) / (point[j].y - point[i].y) + point[i].x) {
						return true;
					}
				}
			}
		}
	
		c = false;
		for (i = 0, j = npol - 1; i < npol; j = i++)
		{
			// The half-open interval counts a shared vertex for only one of its two edges, so a
			// crossing there is not counted twice.
			if ((point[i].y <= p.y && p.y < point[j].y) || (point[j].y <= p.y && p.y < point[i].y))
			{
				if (p.x < (point[j].x - point[i].x) * (double)(p.y - point[i].y) / (point[j].y - point[i].y) + point[i].x) {
					if (!c) {
						c = true;
					} else {
						c = false;
						}
				}
			}
		}
		return c;
	}
	
	//--テクスチャ情報--------------------
	public Texture2D texture{ get{ return textureData; } }
	public int TextureCountX{ get{ return textureCountX; } }
	public int TextureCountY{ get{ return textureCountY; } }

	//テクスチャの読み込み＋登録
	public bool LoadTexture( string TexturePath , int CountX,int CountY){ return LoadTexture( Resources.Load( TexturePath ) as Texture2D , CountX , CountY); }
	/// <summary>
	/// A null texture still replaces the stored one, but the cell counts keep their previous
	/// values.
	/// </summary>
	public bool LoadTexture( Texture2D t , int CountX,int CountY)
	{
		textureData = t;
		if( textureData == null )
			return false;
		textureCountX = CountX;
		textureCountY = CountY;
		return true;
	}
	public bool LoadTexture( Texture2D t ) { return LoadTexture( t , 1 , 1 ); }
	public bool LoadTexture( string TexturePath ) { return LoadTexture( TexturePath , 1 , 1 ); }
}
