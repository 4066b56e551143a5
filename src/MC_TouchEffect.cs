/*
 * Spawns a short particle effect on the common canvas at the current pointer position. init finds
 * the canvas, preloads the prefab through ResourceMng and enables play, and playEffect relies on
 * both. setEnable switches playing on or off.
 */
using UnityEngine;

public class MC_TouchEffect {

	// キー
	private const string KEY_NAME						= "TapStar";

	// タゲ
	private GameObject goCommonCanvas;

	// 再生できるか
	private bool bEnablePlay;



	////////////////////////////////////////////////////
	//    定数
	//

	// エフェクト削除時間
	private const float DESTROY_TIME					= 1.0f;	//  1.0秒





	////////////////////////////////////////////////////
	//    基本
	//
	public	void	init()
	{
		if(
			!GameObject.Find("Common_Canvas")
		)
		{
			// Without the canvas, bEnablePlay stays false, so playEffect does nothing.
			return;
		}



		// 再生できる
		bEnablePlay	= true;



		goCommonCanvas = GameObject.Find("Common_Canvas");



		SingletonMono<ResourceMng>.getInstance.load(KEY_NAME, "Graphics/Common/Prefab/TapStar");
	}



	////////////////////////////////////////////////////
	//   エフェクト再生
	//
	public	void	playEffect()
	{
		if(!bEnablePlay)
		{
			return;
		}


		// 0～359のランダム
		float f = (float)Random.Range(0, 360);


		// ワールド座標をステージ上の座標に変換して座標をセットする
		Vector2	vResolution = goCommonCanvas.GetComponent<RectTransform>().sizeDelta;
		// Converts screen pixels to canvas units. Example: canvas 1920x1080 on a 960x540 screen
		// gives a ratio of 2, so the mouse at (100, 50) maps to (200, 100).
		Vector2	vRat		= new Vector2((vResolution.x / (float)Screen.width), (vResolution.y / (float)Screen.height));



		Vector2	vPos		= new Vector2((Input.mousePosition.x * vRat.x), (Input.mousePosition.y * vRat.y));
		

		GameObject goEff = GameObject.Instantiate<GameObject>( (GameObject)SingletonMono<ResourceMng>.getInstance.getResource(KEY_NAME) );
		goEff.transform.SetParent( goCommonCanvas.transform );

		goEff.name = KEY_NAME;
		goEff.GetComponent<RectTransform>().anchoredPosition = vPos;
		goEff.transform.localScale = Vector3.one;
		// The integer Random.Range excludes 360, so the angle is a whole degree from 0 to 359.
		goEff.transform.rotation = Quaternion.Euler(0.0f, 0.0f, f);
		goEff.GetComponent<ParticleSystem>().Play();

		// Each instance is destroyed after one second, whether or not its particles have finished.
		GameObject.Destroy(goEff, DESTROY_TIME);
	}




	////////////////////////////////////////////////////
	//  パーティクル再生フラグ
	//
	public	void	setEnable(bool isEnable = true)
	{
		bEnablePlay = isEnable;
	}


}
