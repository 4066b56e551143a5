/*
 * Stores lists or keyed collections of plain objects in one local file per type, as tab-separated
 * text, and reads them back through reflection. A save writes a header row of T's public property
 * names, then one row per non-null item, with CR and LF escaped so each item stays on one line.
 * When ENCRYPT_LOCALDATA_FILE is set, the file name is Base64 text and the whole body passes
 * through EncryptDecrypt256. The loaders reverse this: read, decrypt, trim trailing '\0'
 * characters, split into lines and tab fields, optionally filter rows, then fill instances by
 * matching header titles to property names. emptyData and dataUpdate_toVer2 are load-then-save
 * round trips.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class MC_LocalData : Singleton<MC_LocalData>
{
	//.........................................................
	// ローカルデータファイル名暗号化フラグ
	private	bool	ENCRYPT_LOCALDATA_FILE	= true;
	// ローカルデータファイル文字コード
	private	Encoding FILE_ENCODE				= System.Text.Encoding.UTF8;

	// 複数データ取得時の条件
	public enum E_CONDITION{
		AND,
		OR,
	}

	//.......................................................
	// ローカルデータファイル名取得
	private string _getLocalFilePath<T>( string prefix="" )
	{
		return _getLocalFilePath( typeof(T), prefix );
	}
	/// <summary>
	/// Files go under LOCAL_SAVECACHE_DIR, except U_STATUS, which is kept under
	/// LOCAL_SAVEPOINT_DIR. The name comes from the type's short Name, so two types with the same
	/// name in different namespaces share one file.
	/// </summary>
	private string _getLocalFilePath( System.Type typeData, string prefix="" )
	{
		string	sName  = typeData.Name;
		string	sPath  = MC_Def.LOCAL_SAVECACHE_DIR;
		if( typeof(U_STATUS) == typeData) {
			sPath = MC_Def.LOCAL_SAVEPOINT_DIR;
		}
		return _getLocalFilePath( sPath, sName, prefix );
	}
	private string _getLocalFilePath( string sPath, string sName, string prefix="" )
	{
		if( ENCRYPT_LOCALDATA_FILE ) {
			// Example: type Foo with no prefix maps to sPath + "Rm9v", the Base64 of the UTF-8
			// bytes of "Foo". Without encryption the prefix is appended straight to the type name.
			return sPath + System.Convert.ToBase64String( Encoding.UTF8.GetBytes( sName + prefix ) );
		}
		return sPath + sName + prefix;
	}

	// ローカルセーブデータ単体データ保存
	public bool saveData<T>( T data ) where T : new()
	{
		// Goes through the list writer, which overwrites the file, so any items of T saved earlier
		// are replaced by this one.
		List<T> list = new List<T>();
		list.Add( data );
		return	saveData<T>( list );
	}

	// ローカルセーブデータリスト保存
	public bool saveData<T>( List<T> listData ) where T : new()
	{
		
		// A null list returns false and leaves the file untouched; an empty list still rewrites
		// the file with only the header row.
		if( listData == null ) {
			return	false;
		}

		int i, j;
		// A failure to create the directory is only logged, and the write below is still
		// attempted.
		if( false == System.IO.Directory.Exists( MC_Def.LOCAL_SAVEPOINT_DIR ) ) {
			try {
				System.IO.Directory.CreateDirectory( MC_Def.LOCAL_SAVEPOINT_DIR );
			} catch( Exception e ) {
				Debug.Log( "ディレクトリ生成エラー : " + e.Message );
			}
		}
		
		System.Text.StringBuilder sb		= new System.Text.StringBuilder();;

		// Columns follow GetProperties order. The list loaders match columns by header title, but
		// the keyed loader relies on this order being the same at load time.
		PropertyInfo[]	properties	= typeof(T).GetProperties();
		object			propertyValue;
		
		for( i=0 ; i<properties.Length ; i++ ) {
			if( 0 < sb.Length ) {	sb.Append('\t');	}
			sb.Append( properties[i].Name );
		}

		for( i=0 ; i<listData.Count ; i++ ) {

			// A null entry writes no line; an empty line would not load back.
			if( null == listData[i] ) {
				continue;
			}
			// Each row is prefixed with '\n' rather than followed by one, so the text never ends
			// in a newline and the loader's Split yields no empty trailing record.
			sb.Append('\n');

			for( j=0 ; j<properties.Length ; j++ ) {
				if( 0 < j ) {	sb.Append('\t');	}
				propertyValue = properties[j].GetValue( listData[i], null );
				if( propertyValue != null ) {
					// A null property writes an empty field. CR and LF become the two-character
					// sequences \r and \n; the loaders turn them back only for properties that are
					// not int, long, double or float.
					sb.Append( propertyValue.ToString().Replace( "\r", "\\r" ).Replace( "\n", "\\n" ) );
				}
			}
		}
		
		// Errors while encrypting or writing are logged rather than thrown, so the method returns
		// true whenever the input was non-null.
		using( System.IO.StreamWriter sw = new System.IO.StreamWriter( _getLocalFilePath<T>() , false, FILE_ENCODE ) ) {
			try {

				string data = sb.ToString();
				
				if( ENCRYPT_LOCALDATA_FILE ) {
					EncryptDecrypt256 	encriptUtil = new EncryptDecrypt256();
					data	= encriptUtil.EncryptRJ256( data );
				}
				sw.Write( data );
				sw.Close();

			} catch( Exception e ) {
				Debug.Log("ローカルデータ保存エラー : " + e.Message );
			}
		}
		
		return	true;
	}

	/// <summary>
	/// Writes the same format as the list overload. The dictionary keys themselves are not stored,
	/// only each value's properties, so the keyed loader must rebuild keys from one of those
	/// properties.
	/// </summary>
	public bool saveData<T>( Dictionary<string, T> dicData ) where T : new()
	{
		if( dicData == null ) {
			return	false;
		}
		
		int i, j;
		if( false == System.IO.Directory.Exists( MC_Def.LOCAL_SAVEPOINT_DIR ) ) {
			try {
				System.IO.Directory.CreateDirectory( MC_Def.LOCAL_SAVEPOINT_DIR );
			} catch( Exception e ) {
				Debug.Log( "ディレクトリ生成エラー : " + e.Message );
			}
		}
		
		System.Text.StringBuilder sb		= new System.Text.StringBuilder();

		PropertyInfo[]	properties	= typeof(T).GetProperties();
		object			propertyValue;
		
		for( i=0 ; i<properties.Length ; i++ ) {
			if( 0 < sb.Length ) {	sb.Append('\t');	}
			sb.Append( properties[i].Name );
		}

		// Rows follow the dictionary's enumeration order, and null values are skipped just like
		// null list items.
		foreach( string key in dicData.Keys ) {

			if( null == dicData[key] ) {
				continue;
			}
			sb.Append('\n');

			for( j=0 ; j<properties.Length ; j++ ) {
				if( 0 < j ) {	sb.Append('\t');	}
				propertyValue = properties[j].GetValue( dicData[key], null );
				if( propertyValue != null ) {
					sb.Append( propertyValue.ToString().Replace( "\r", "\\r" ).Replace( "\n", "\\n" ) );
				}
			}
		}
		
		using( System.IO.StreamWriter sw = new System.IO.StreamWriter( _getLocalFilePath<T>() , false, FILE_ENCODE ) ) {
			try {
				
				string sData = sb.ToString();
				
				if( ENCRYPT_LOCALDATA_FILE ) {
					EncryptDecrypt256 	encriptUtil = new EncryptDecrypt256();
					sData = encriptUtil.EncryptRJ256( sData );
				}
				sw.Write( sData );
				sw.Close();

			} catch( Exception e ) {
				Debug.Log("ローカルデータ保存エラー : " + e.Message );
			}
		}
		
		return	true;
	}

	// A lone condition (loadData<T>(null) included) is the list form, not the keyed one below.
	public List<T> loadData<T>( Dictionary<string, System.Object> dicCondition ) where T : new()
	{
		return loadData<T>( dicCondition, E_CONDITION.AND );
	}

	// ローカルセーブデータリスト読込
	public List<T> loadData<T>( Dictionary<string, System.Object> dicCondition=null, E_CONDITION eCondition=E_CONDITION.AND ) where T : new()
	{
		
		String	filePath;		// ロードするセーブデータファイルのフルパス
		string	saveData = null;	// セーブデータ
		
		// セーブデータファイルのフルパス
		filePath = _getLocalFilePath<T>();
		// A missing file returns null, while a file holding only the header returns an empty list,
		// so callers can tell the two cases apart.
		if( false == System.IO.File.Exists( filePath ) ) {
			return	null;
		}
		
		// セーブデータファイルのロード
		using( StreamReader reader = new StreamReader( filePath ,FILE_ENCODE) ) {
			try {
				// A read error is logged and leaves saveData null.
				saveData = reader.ReadToEnd();
				reader.Close();
			}catch( System.Exception e ) {
				Debug.Log("ローカルデータ読込エラー : " + e.Message );
			}
		}
		
		// 復号
		if( ENCRYPT_LOCALDATA_FILE ) {
			EncryptDecrypt256 	encriptUtil = new EncryptDecrypt256();
			saveData	= encriptUtil.DecryptRJ256( saveData );
		}

		//.................................
		// データ生成
		int		n=0;
		// Counts '\0' characters backward from the end of the decrypted text and removes them.
		// Example: "abc\0\0" gives n=2 and becomes "abc".
		int		i= saveData.Length-1;
		for(;;) {
			if( saveData[i] == '\0') {
				n++;
			} else {
				break;
			}
			i--;
		}

		if( 0 < n ) {
			saveData = saveData.Remove( saveData.Length-n, n );
		}
		
		string[]	aryLine	= saveData.Split( new char[]{'\n'} );
		string[]	aryTitle= aryLine[0].Split(new char[]{'\t'});
		
		// 処理速度向上対応
		PropertyInfo[]	properties	= typeof(T).GetProperties();
		
		List<T>		listData	= new List<T>();
		int			count;
		string[]	aryParam = null;
		T			inst	= default(T);
		inst = default(T);
		
		for( i=1 ; i<aryLine.Length ; i++ ) {
			
			aryParam = aryLine[i].Split(new char[]{'\t'});
			
			//..............................................................
			// 条件チェック
			if( dicCondition != null ) {
				count = 0;

				// For each condition key, finds the header column with that title and the property
				// of the same name, parses the field as that property's type and compares it. The
				// unboxing casts require the condition value to be boxed as exactly that type,
				// e.g. an int, not a long, for an int property.
				foreach( string _key in dicCondition.Keys ) {
					
					for( n=0; n<aryTitle.Length; n++ ) {
						if( aryTitle[n] != _key ) {
							continue;
						}
						
						// 処理速度向上対応
						for (int j = 0; j < properties.Length; j++) {
							if (properties[j].Name.CompareTo(aryTitle[n]) != 0) {
								continue;
							}
							
							if (typeof(int)    == properties[j].PropertyType) {
								if (int.Parse(aryParam[n])      == (int)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(long)   == properties[j].PropertyType) {
								if (long.Parse(aryParam[n])     == (long)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(double) == properties[j].PropertyType) {
								if (double.Parse(aryParam[n])   == (double)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(float)  == properties[j].PropertyType) {
								if (float.Parse(aryParam[n])    == (float)dicCondition[_key]) {
									count++;
								}
							} else {
								if (aryParam[n].Replace("\\r" , "\r").Replace("\\n", "\n") == (string)dicCondition[_key]) {
									count++;
								}
							}
						}
					}
				}
				
				// Example: with two keys where one field matches, count is 1, so AND skips the row
				// and OR keeps it. A key that names no column never adds to count, so under AND it
				// rejects every row.
				if( ( eCondition == E_CONDITION.AND ) && ( dicCondition.Keys.Count != count ) ) {
					continue;
				}
				if( ( eCondition == E_CONDITION.OR  ) && ( 0                       == count ) ) {
					continue;
				}
			}
			

			//..............................................................
			// インスタンス化
			if (default(T) != null) {
				inst = default(T);
			} else {
				inst = new T();
			}


			// 名称決定
			for( n=0; n<aryTitle.Length; n++ ) {
				for (int j = 0; j < properties.Length; j++) {
					if (properties[j].Name != aryTitle[n]) {
						continue;
					}
					
					if (typeof(int) == properties[j].PropertyType) {
						properties[j].SetValue(inst, int.Parse(aryParam[n]), null);
					} else if (typeof(long) == properties[j].PropertyType) {
						properties[j].SetValue(inst, long.Parse(aryParam[n]), null);
					} else if (typeof(double) == properties[j].PropertyType) {
						properties[j].SetValue(inst, double.Parse(aryParam[n]), null);
					} else if (typeof(float) == properties[j].PropertyType ) {
						properties[j].SetValue(inst, float.Parse(aryParam[n]), null);
					} else {
						properties[j].SetValue(inst, aryParam[n].Replace("\\r", "\r").Replace("\\n", "\n"), null);
					}
				}
			}
			
			listData.Add( inst );
		}

		return	listData;
	}

	/// <summary>
	/// Runs the same pipeline as the list loadData, but logs a missing file or empty text, and
	/// matches header titles against property names with underscores removed. Example: a header
	/// column USERID fills a property named USER_ID.
	/// </summary>
	public List<T> loadData_old<T>( Dictionary<string, System.Object> dicCondition=null, E_CONDITION eCondition=E_CONDITION.AND ) where T : new()
	{
		
		String	filePath;		// ロードするセーブデータファイルのフルパス
		string	saveData = null;	// セーブデータ
		
		// セーブデータファイルのフルパス
		filePath = _getLocalFilePath<T>();
		if( false == System.IO.File.Exists( filePath ) ) {
			Debug.Log( "Not Load File : " + typeof(T).Name + " : " + filePath );
			return	null;
		}

		// セーブデータファイルのロード
		using( StreamReader reader = new StreamReader( filePath ,FILE_ENCODE) ) {
			try {
				saveData = reader.ReadToEnd();
				reader.Close();
			}catch( System.Exception e ) {
				Debug.Log("ローカルデータ読込エラー : " + e.Message );
			}
		}

		// Empty text is only logged; processing continues into decryption.
		if( string.IsNullOrEmpty( saveData ) ) {
			Debug.Log( "Not Load Data : " + typeof(T).Name + " : " + saveData );
		}

		// 復号
		if( ENCRYPT_LOCALDATA_FILE ) {
			EncryptDecrypt256 	encriptUtil = new EncryptDecrypt256();
			saveData	= encriptUtil.DecryptRJ256( saveData );
		}

		//.................................
		// データ生成
		int		n=0;
		int		i= saveData.Length-1;
		for(;;) {
			if( saveData[i] == '\0') {
				n++;
			} else {
				break;
			}
			i--;
		}
		
		if( 0 < n ) {
			saveData = saveData.Remove( saveData.Length-n, n );
		}
		
		string[]	aryLine	= saveData.Split( new char[]{'\n'} );
		string[]	aryTitle= aryLine[0].Split(new char[]{'\t'});
		
		// 処理速度向上対応
		PropertyInfo[]	properties	= typeof(T).GetProperties();
		
		List<T>		listData	= new List<T>();
		int			count;
		string[]	aryParam = null;
		T			inst	= default(T);
		inst = default(T);
		
		for( i=1 ; i<aryLine.Length ; i++ ) {
			
			aryParam = aryLine[i].Split(new char[]{'\t'});
			
			//..............................................................
			// 条件チェック
			if( dicCondition != null ) {
				count = 0;
				
				foreach( string _key in dicCondition.Keys ) {
					
					// Condition keys are compared with the header titles as written, so here they
					// must be given without underscores.
					for( n=0; n<aryTitle.Length; n++ ) {
						if( aryTitle[n] != _key ) {
							continue;
						}
						
						// 処理速度向上対応
						for (int j = 0; j < properties.Length; j++) {
							if (properties[j].Name.Replace("_", string.Empty).CompareTo(aryTitle[n]) != 0) {
								continue;
							}
							
							if (typeof(int)    == properties[j].PropertyType) {
								if (int.Parse(aryParam[n])      == (int)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(long)   == properties[j].PropertyType) {
								if (long.Parse(aryParam[n])     == (long)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(double) == properties[j].PropertyType) {
								if (double.Parse(aryParam[n])   == (double)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(float)  == properties[j].PropertyType) {
								if (float.Parse(aryParam[n])    == (float)dicCondition[_key]) {
									count++;
								}
							} else {
								if (aryParam[n].Replace("\\r" , "\r").Replace("\\n", "\n") == (string)dicCondition[_key]) {
									count++;
								}
							}
						}
					}
				}
				
				if( ( eCondition == E_CONDITION.AND ) && ( dicCondition.Keys.Count != count ) ) {
					continue;
				}
				if( ( eCondition == E_CONDITION.OR  ) && ( 0                       == count ) ) {
					continue;
				}
			}
			

			//..............................................................
			// インスタンス化
			if (default(T) != null) {
				inst = default(T);
			} else {
				inst = new T();
			}


			// 名称決定
			for( n=0; n<aryTitle.Length; n++ ) {
				for (int j = 0; j < properties.Length; j++) {
					if (properties[j].Name.Replace("_", string.Empty) != aryTitle[n]) {
						continue;
					}
					
					if (typeof(int) == properties[j].PropertyType) {
						properties[j].SetValue(inst, int.Parse(aryParam[n]), null);
					} else if (typeof(long) == properties[j].PropertyType) {
						properties[j].SetValue(inst, long.Parse(aryParam[n]), null);
					} else if (typeof(double) == properties[j].PropertyType) {
						properties[j].SetValue(inst, double.Parse(aryParam[n]), null);
					} else if (typeof(float) == properties[j].PropertyType ) {
						properties[j].SetValue(inst, float.Parse(aryParam[n]), null);
					} else {
						properties[j].SetValue(inst, aryParam[n].Replace("\\r", "\r").Replace("\\n", "\n"), null);
					}
				}
			}
			
			listData.Add( inst );
		}
		
		return	listData;
	}

	/// <summary>
	/// Returns records keyed by the string value of the property named sKeyParam. It returns null
	/// when the file is missing, or when T has no property with exactly that name; the name is
	/// checked before the file is read.
	/// </summary>
	public Dictionary<string, T> loadData<T>( string sKeyParam, Dictionary<string, System.Object> dicCondition=null, E_CONDITION eCondition=E_CONDITION.AND ) where T : new()
	{
		
		String	filePath;		// ロードするセーブデータファイルのフルパス
		string	saveData = null;	// セーブデータ
		
		int		kn=0;
		
		// セーブデータファイルのフルパス
		filePath = _getLocalFilePath<T>();
		
		PropertyInfo[]	properties	= typeof(T).GetProperties();
		
		if( false == System.IO.File.Exists( filePath ) ) {
			return	null;
		}
		
		kn = -1;
		// kn indexes the property array but is later used as a column index. The two line up
		// because saveData writes columns in GetProperties order.
		for( int k = 0; k < properties.Length; k++ ) {
			if( properties[k].Name == sKeyParam ) {
				kn = k;
				break;
			}
		}
		
		if( kn < 0 ) {
			return	null;
		}
		
		// セーブデータファイルのロード
		using( StreamReader reader = new StreamReader( filePath ,FILE_ENCODE) ) {
			try {
				saveData = reader.ReadToEnd();
				reader.Close();
			}catch( System.Exception e ) {
				Debug.Log("ローカルデータ読込エラー : " + e.Message );
			}
		}
		
		// 復号
		if( ENCRYPT_LOCALDATA_FILE ) {
			EncryptDecrypt256 	encriptUtil = new EncryptDecrypt256();
			saveData	= encriptUtil.DecryptRJ256( saveData );
		}
		
		//.................................
		// データ生成
		int		n=0;
		int		i= saveData.Length-1;
		for(;;) {
			if( saveData[i] == '\0') {
				n++;
			} else {
				break;
			}
			i--;
		}
		
		if( 0 < n ) {
			saveData = saveData.Remove( saveData.Length-n, n );
		}
		
		string[]	aryLine	= saveData.Split( new char[]{'\n'} );
		string[]	aryTitle= aryLine[0].Split(new char[]{'\t'});
		
		Dictionary<string, T>	dicData	= new Dictionary<string, T>();
		string		strKey = string.Empty;
		int			count;
		string[]	aryParam = null;
		T			inst	= default(T);
		inst = default(T);
		
		for( i=1 ; i<aryLine.Length ; i++ ) {
			
			aryParam = aryLine[i].Split(new char[]{'\t'});
			
			//..............................................................
			// 条件チェック
			if( dicCondition != null ) {
				count = 0;
				
				foreach( string _key in dicCondition.Keys ) {
					
					for( n=0; n<aryTitle.Length; n++ ) {
						if( aryTitle[n] != _key ) {
							continue;
						}
						
						// 処理速度向上対応
						for (int j = 0; j < properties.Length; j++) {
							if (properties[j].Name.CompareTo(aryTitle[n]) != 0) {
								continue;
							}
							
							if (typeof(int)    == properties[j].PropertyType) {
								if (int.Parse(aryParam[n])      == (int)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(long)   == properties[j].PropertyType) {
								if (long.Parse(aryParam[n])     == (long)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(double) == properties[j].PropertyType) {
								if (double.Parse(aryParam[n])   == (double)dicCondition[_key]) {
									count++;
								}
							} else if (typeof(float)  == properties[j].PropertyType) {
								if (float.Parse(aryParam[n])    == (float)dicCondition[_key]) {
									count++;
								}
							} else {
								if (aryParam[n].Replace("\\r" , "\r").Replace("\\n", "\n") == (string)dicCondition[_key]) {
									count++;
								}
							}
						}
					}
				}
				
				if( ( eCondition == E_CONDITION.AND ) && ( dicCondition.Keys.Count != count ) ) {
					continue;
				}
				if( ( eCondition == E_CONDITION.OR  ) && ( 0                       == count ) ) {
					continue;
				}
			}
			
			//.............................................
			// キーチェック
			strKey = aryParam[kn];
			// Rows with an empty key field are dropped, and for duplicate keys the first kept row
			// wins. Because this check follows the condition filter, a filtered-out row does not
			// block a later row with the same key.
			if (string.IsNullOrEmpty(strKey) == true || dicData.ContainsKey( strKey ) == true ) {
				continue;
			}
			
			//.............................................
			// インスタンス化
			if (default(T) != null) {
				inst = default(T);
			} else {
				inst = new T();
			}
			
			// 名称決定
			for( n=0; n<aryTitle.Length; n++ ) {
				for (int j = 0; j < properties.Length; j++) {
					if (properties[j].Name != aryTitle[n]) {
						continue;
					}
					
					if (typeof(int) == properties[j].PropertyType) {
						properties[j].SetValue(inst, int.Parse(aryParam[n]), null);
					} else if (typeof(long) == properties[j].PropertyType) {
						properties[j].SetValue(inst, long.Parse(aryParam[n]), null);
					} else if (typeof(double) == properties[j].PropertyType) {
						properties[j].SetValue(inst, double.Parse(aryParam[n]), null);
					} else if (typeof(float) == properties[j].PropertyType ) {
						properties[j].SetValue(inst, float.Parse(aryParam[n]), null);
					} else {
						properties[j].SetValue(inst, aryParam[n].Replace("\\r", "\r").Replace("\\n", "\n"), null);
					}
				}
			}
			
			dicData.Add( strKey, inst );
		}
		
		return	dicData;
	}
	
	// ローカルセーブデータリストアップデート
	public List<T> dataUpdate_toVer2<T>() where T : new()
	{
		// Reads through the underscore-insensitive loader and writes back through saveData, whose
		// header uses full property names, so afterwards the file matches what loadData expects. A
		// missing file returns null and nothing is written.
		List<T>		listData = loadData_old<T>();
		if( listData == null ) {
			return	null;
		}
		
		saveData<T>( listData );
		return	listData;
	}

	// ローカルデータ削除
	public List<T> emptyData<T>() where T : new()
	{
		// Loads only to find out whether the file exists. A missing file stays missing and null is
		// returned; otherwise the file is rewritten with only the header row, and the empty list
		// is returned.
		List<T>		dicData = loadData<T>();
		if( dicData == null ) {
			return	null;
		}

		dicData.Clear();
		
		saveData<T>( dicData );
		return	dicData;
	}
	
	
	// データ個別削除
	public void removeData<T>() {
		// Uses the same path as save and load, and does nothing when the file is absent.
		string filePath = _getLocalFilePath<T>();
		if( false==File.Exists( filePath ) ) {
			return;
		}
		File.Delete( filePath );
	}
	
	// データ全削除
	public void removeDataAll() {

		string			filePath;		// ロードするセーブデータファイルのフルパス
		
		// Deletes the file of every type in both arrays from MC_GameData, skipping null entries
		// and any type named U_STATUS, so the file under the save-point directory survives.
		var typeData	= Singleton<MC_GameData>.getInstance.GetTypeData();
		var typeDataList= Singleton<MC_GameData>.getInstance.GetTypeDataList();
		
		//.............................
		// 結合
		var allArray	= new System.Type[ typeData.Length + typeDataList.Length ];
		// Example: 3 types plus 2 list types make 5 slots, with the list types copied to indices 3
		// and 4.
		System.Array.Copy( typeData, allArray,							typeData.Length     );
		System.Array.Copy( typeDataList,0,  allArray, typeData.Length,	typeDataList.Length );
		typeData		= null;
		typeDataList	= null;

		foreach( var type in allArray ) {

			if( null == type ) {
				continue;
			}
			if( type.Name.ToString() == "U_STATUS" ) {
				continue;
			}
			filePath = _getLocalFilePath( type );
			if( false==File.Exists( filePath ) ) {
				continue;
			}
			File.Delete( filePath );
		}
		
	}

	public void removeAssetDataAll_v1() {
		string			filePath;		// ロードするセーブデータファイルのフルパス

		// Uses the in-memory asset bundle table and falls back to the saved table keyed by
		// ASSET_BUNDLE_NAME. If both are empty, nothing is deleted.
		Dictionary<string, M_ASSET_BUNDLE_LIST_2>	dicData = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2;
		if( dicData == null || dicData.Count == 0 ) {
			dicData = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(	"ASSET_BUNDLE_NAME"	);
			if( dicData == null || dicData.Count == 0 ) {
				return;
			}
		}

		foreach( KeyValuePair<string, M_ASSET_BUNDLE_LIST_2> entry in dicData ) {
			// For each bundle, deletes its MC_PlayerPrefs entry, then the file named
			// ASSET_BUNDLE_NAME + ".pack" under LOCAL_ASSETBUNDLE_DIR. That path goes through the
			// same name encoding as the data files.
			Singleton<MC_PlayerPrefs>.getInstance.delete( entry.Value.ASSET_BUNDLE_NAME );
			filePath = _getLocalFilePath( MC_Def.LOCAL_ASSETBUNDLE_DIR, entry.Value.ASSET_BUNDLE_NAME + ".pack" );
			if( false==File.Exists( filePath ) ) {
				continue;
			}
			File.Delete( filePath );
		}
	}
}
