/*
 * Edit-mode component that holds a texture, its grid cell counts, named animations and named
 * sprite slices. Changing a grid count pushes the new counts into every animation and, outside
 * play mode, broadcasts UpdateSprite from bsWindow.root so sprites redraw in the editor. The group
 * name comes from a bsPackingTextureScript on this object or a parent. On destruction, every
 * sprite under bsWindow.root that references this component is detached.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class bsTextureSettingScript : MonoBehaviour
{
	[SerializeField] bsSliceType sliceType;
	[SerializeField] Texture2D settingTexture;
	[SerializeField] int textureCountX=1;
	[SerializeField] int textureCountY=1;

	public bsSliceType SliceType
	{
		get{return sliceType;}
		set{sliceType = value;}
	}

	public Texture2D texture
	{
		get{ return settingTexture; }
		set{	settingTexture = value; }
	}

	public int TextureCountX
	{
		get{ return textureCountX; }
		set
		{
			// Values below 1 are clamped to 1. Animations receive the current Y count, so when
			// both counts change, the second setter's broadcast carries both new values.
			textureCountX = value;
			if( textureCountX < 1 )
				textureCountX = 1;
			for( int i = 0 ; i < animationData.Count ; i++ )
			{
				animationData[i].SetTextureCount( TextureCountX , TextureCountY );
			}
			
			if( ! Application.isPlaying ){
				bsWindow.root.BroadcastMessage( "UpdateSprite" , SendMessageOptions.DontRequireReceiver );
			}
		}
	}
	public int TextureCountY
	{
		get{ return textureCountY; }
		set
		{	
			textureCountY = value;
			if( textureCountY < 1 )
				textureCountY = 1;
			for( int i = 0 ; i < animationData.Count ; i++ )
			{
				animationData[i].SetTextureCount( TextureCountX , TextureCountY );
			}
			
			if( ! Application.isPlaying )
				bsWindow.root.BroadcastMessage( "UpdateSprite" , SendMessageOptions.DontRequireReceiver );
		}
	}

	[SerializeField] List<bsSpriteAnimationFrameCount> animationData = new List<bsSpriteAnimationFrameCount>();
	public int AnimationDataCount{ get{ return animationData.Count; } }
	public bsSpriteAnimationFrameCount GetAnimationData( int index )
	{
		// Only an upper bound is checked; an index at or past the end gives null.
		if( index >= AnimationDataCount )
			return null;
		return animationData[index];
	}
	public bsSpriteAnimationFrameCount GetAnimationData( string name )
	{
		for( int i = 0 ; i < animationData.Count ; i ++ )
		{
			// Returns the first animation with this name, so duplicate names shadow later entries.
			if( animationData[i].AnimationName == name )
			return animationData[i];
		}
		return null;
	}
	public void AddAnimationData()
	{
		bsSpriteAnimationFrameCount frame = new bsSpriteAnimationFrameCount();
		frame.SetTextureCount( TextureCountX , TextureCountY );
		frame.AnimationName = "New Animation";
		animationData.Add( frame );
	}
	public void DeleteAnimationData( int index )
	{
		animationData.RemoveAt( index );
	}

	[SerializeField] List<bsSpriteSlice> spriteSlice = new List<bsSpriteSlice>();
	public int SpriteCount{ get{ return spriteSlice.Count; } }
	public bsSpriteSlice GetSprite( int index )
	{
		if( index >= SpriteCount )
			return null;
		return spriteSlice[index];
	}
	public bsSpriteSlice GetSprite( string name )
	{
		for( int i = 0 ; i < spriteSlice.Count ; i ++ )
		{
			if( spriteSlice[i].SpriteName == name )
			return spriteSlice[i];
		}
		return null;
	}
	public void AddSprite()
	{
		bsSpriteSlice sprite = new bsSpriteSlice();
		sprite.SpriteName = "New Sprite";
		// A new slice covers the whole texture; without a texture, the rect keeps its default.
		if( texture != null )
			sprite.SpriteRect = new Rect( 0 , 0 , texture.width , texture.height );
		spriteSlice.Add( sprite );
	}
	public void DeleteSprite( int index )
	{
		spriteSlice.RemoveAt( index );
	}
	public void DeleteAllSprite()
	{
		while(true)
		{
			if( SpriteCount == 0 )
				break;
			DeleteSprite(0);
		}
	}
	
	public bsTexture GetTexture()
	{
		return new bsTexture(texture,TextureCountX,TextureCountY);
	}

	//グループ名
	string groupName = string.Empty;
	/// <summary>
	/// The group name is cached once found. A null result from GetGroupName is not cached, so the
	/// parent search repeats on later reads.
	/// </summary>
	public string GroupName{ get{ if(groupName == null || groupName == string.Empty) groupName = GetGroupName(); return groupName;} }
	string GetGroupName()
	{
		//親の中にグループがあるかチェック
		bsPackingTextureScript[] texturePacking = gameObject.GetComponentsInParent<bsPackingTextureScript>();
		// GetComponentsInParent also searches this object. With more than one match an error is
		// logged and the first name is still returned.
		if( texturePacking.Length > 1 )
			bsDebug.LogError("bsTextureSetting:"+name+"が複数のグループに所属しています");//複数はありえない
		else if( texturePacking == null || texturePacking.Length == 0 )
			return null;//見つからないのでルートと思われる
		return texturePacking[0].name;
	}
	
	void OnDestroy()
	{
		if( bsWindow.root == null )
			return;
		// Sprites that pointed at this component are detached and their UV reset, so they stop
		// reading from a destroyed setting.
		bsSpriteScript[] sprite = bsWindow.root.GetComponentsInChildren<bsSpriteScript>();
		for( int i = 0 ; i < sprite.Length ; i ++ )
		{
			if( sprite[i].SettingScript == this )
			{
				sprite[i].SettingScript = null;
				sprite[i].SetUV(0,0);
			}
		}
	}
	void Awake()
	{
		groupName = GetGroupName();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Guarantees at least one sprite slice exists once the component starts.
		if( SpriteCount == 0 )
			AddSprite();
	}
}
