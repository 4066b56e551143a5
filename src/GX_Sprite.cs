/*
 * Caches sprite arrays by key in a singleton, each tagged SYS or GAME so that unload keeps system
 * sprites unless forced. init must run before any other instance member because it creates the
 * dictionary. loadSprite fetches every sprite under sPath+sKey through ResourceMng, add stores
 * arrays already in hand, and getSprite picks one sprite by name from a cached array.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GX_Sprite : Singleton<GX_Sprite> {

	Dictionary<string, SpriteInfo> dicSprite;

	/// <summary>
	/// 読み込みデータ格納クラス
	/// </summary>
	class SpriteInfo
	{
		public Sprite[] sp;
		public E_LOAD_TYPE eLoadType;
	}

	/// <summary>
	/// 読み込みの種類
	/// </summary>
	public enum E_LOAD_TYPE : int
	{
		SYS	=	0,			//!<	システム	（破棄しない）
		GAME,				//!<	必要なタイミングで破棄
	}

	public GX_Sprite () {
	}

	public void init() {
		dicSprite = new Dictionary<string, SpriteInfo>();
	}

	public void remove() {
	}

	public void add( string sKey, Sprite sp, E_LOAD_TYPE eLoadType = E_LOAD_TYPE.GAME ) {
		add( sKey, new Sprite[] { sp }, eLoadType );
	}

	public void add( string sKey, Sprite[] sp, E_LOAD_TYPE eLoadType = E_LOAD_TYPE.GAME ) {
		// An existing key only has its array replaced; its load type keeps the value it was first
		// added with.
		if(false == dicSprite.ContainsKey(sKey))	
		{
			SpriteInfo info = new SpriteInfo();
			info.sp = sp;
			info.eLoadType = eLoadType;
			dicSprite.Add(sKey, info );
		}else{
			dicSprite[sKey].sp = sp;
		}
	}

	public void loadSprite( string sKey, string sPath, E_LOAD_TYPE eLoadType = E_LOAD_TYPE.GAME ) {
		
		// Keys already cached are skipped, so a second load with another path or type has no
		// effect.
		if (dicSprite.ContainsKey (sKey)) {
			return;
		}

		SpriteInfo info = new SpriteInfo();

		// Multiテクスチャのためすべて読み込む
		Sprite[]	arraySpr = SingletonMono<ResourceMng>.getInstance.loadAll<Sprite>( sKey, sPath+sKey ) as Sprite[];

		info.sp = arraySpr;


		info.eLoadType = eLoadType;
		dicSprite.Add( sKey, info );
	}

	public UnityEngine.Object[] getSprites(string sKey)	{
		if(false == dicSprite.ContainsKey(sKey) || null == dicSprite[sKey])
		{
			return null;
		}
		return dicSprite[sKey].sp;
	}

	// mainTextureに設定されているのデフォルトの名前ではなく
	// TexturePackerなどのアトラス化に使用したss.pngの名前を指定すると良い
	public Sprite getSprite(string sKey, string sSpName="")
	{
		if (false == dicSprite.ContainsKey(sKey) || null == dicSprite[sKey].sp ) {
			return null;
		}
		// With no name given, the sprite named like the key is returned, e.g. key "icon" finds
		// sprite "icon"; no match gives null.
		var _sSpName = string.Empty == sSpName ? sKey : sSpName;
		return Array.Find( dicSprite[sKey].sp, sprite => sprite.name.Equals (_sSpName));
	}

	public bool isLoadSprite( string sKey ) {
		if (false == dicSprite.ContainsKey (sKey) || null == dicSprite [sKey].sp ) {
			return false;
		}
		return true;
	}

	// ★以下のいずれかの方法で生成したスプライトは、下記の方法ではアンロードできません
	//		・Create
	//		・Resources.GetBuiltinResource// 
	//		・CreateFromSprite
	// みたいな警告がでます
	// http://docs.unity3d.com/ja/5.5/ScriptReference/Resources.UnloadAsset.html
	public void unload( string sKey, bool bForcing = false ) {
		if (false == dicSprite.ContainsKey(sKey)) {
			return;
		}
		// SYS entries stay unless bForcing is true; GAME entries are always removed and also
		// released in ResourceMng under the same key.
		if( false == bForcing && E_LOAD_TYPE.GAME != dicSprite[sKey].eLoadType ) {
			return;
		}

		dicSprite[sKey] = null;
		dicSprite.Remove( sKey );
		SingletonMono<ResourceMng>.getInstance.unload( sKey );
	}

	public static Sprite getSprite( Sprite[] atlas, string sName )
	{

		return Array.Find( atlas , Sprite => Sprite.name.Equals ( sName ) );
	}

}
