/*
 * Attaches and tints one eye mesh per side of a monster. Create first activates this object, then
 * searches the parent's hierarchy for nodes whose names start with "AT_eye_L" and "AT_eye_R". For
 * each node found, it picks the object under this one that is named after the side and Type,
 * copies the node's position, rotation and scale onto it, reparents it under the node, colours it
 * and shows it. Start remembers EyeColor and hides the renderers of direct children. Update
 * repaints both attached eyes whenever EyeColor changes.
 */
using UnityEngine;

public class DeformEye : MonoBehaviour {
	private enum EyeLR {
		L = 0
	,	R
	}

	/// <summary>
	/// 色変更を行うモンスター専用の目
	/// 1つのメッシュ内に３つのメッシュを格納して、名前とタイプにあった
	/// メッシュだけを表示して色変更を行う
	/// </summary>
	public enum EyeType{
		EyeType0 = 0
	,	EyeType1
	,	EyeType2
	}

	public EyeType Type;
	public Color EyeColor;

	private Transform m_EyeNull_L;			//	eye_ヒエラルキー名称があるゲームオブジェクトを入れる
	private Transform m_EyeNull_R;

	private Transform m_EyeObjL;			//	結合元のオリジナルのゲームオブジェクトを入れる
	private Transform m_EyeObjR;

	private Color m_OldColor = Color.black;

	public void Create(){
		CommonFunc.SetActive( this.gameObject , true );		//リセットも兼ねて表示設定。

		m_EyeNull_L = FindNodeByName(this.transform.parent, "AT_eye_L");	//モンスターの骨ゲームオブジェクト内から目の情報用の空ゲームオブジェクトを探す
		//NULL検査
		if(m_EyeNull_L)
		{
			m_EyeObjL = AttachEye(m_EyeNull_L,Type,EyeLR.L);		//親にくっつけて色はこのクラスから設定するやつ。
		}
		
		m_EyeNull_R = FindNodeByName(this.transform.parent, "AT_eye_R");
		//NULL検査
		if(m_EyeNull_R)
		{
			m_EyeObjR = AttachEye(m_EyeNull_R,Type,EyeLR.R);
		}
	}

	/// <summary>
	/// 子の目用ゲームオブジェクトのレンダラーを非表示にする
	/// </summary>
	public void HideEye(){
		foreach( Transform Child in this.transform ){
			if( null != Child.GetComponent< Renderer >() ) {
				//データの中に格納されている目用のゲームオブジェクトは非表示にしておく
				Child.GetComponent< Renderer >().enabled = false;
			}
		}
	}
	
	///*****************************************************
	/// 最初にActiveになったときに呼ばれる。
	/// ここで初期化を行う。
    void Start() {
		m_OldColor = EyeColor;
		this.HideEye();
	}
	
	//EyeNullは目の位置を知るためのゲームオブジェクトを表す
	//目玉眼球と解釈してください
	private Transform AttachEye(Transform node,EyeType type,EyeLR lr){
		
		
		// Example: side R with EyeType2 gives "eye_R02". The lookup is by prefix, so the first
		// object whose name starts with that text is taken.
		string eye_name = "eye_" + ( (int)lr == 0 ? "L0" : "R0" ) + Mathf.FloorToInt( (int)type );	//上記のゲームオブジェクトにこの命名のゲームオブジェクトを探して変数保存
		
		Transform eye = FindNodeByName(this.transform,eye_name);
		if(null == eye){
			return null;
		}
		
		//モデルデータの目を舌場所に変える
		UpdateEyeTrans( eye, node);
		
		// The pose is copied before reparenting, so the eye keeps the node's world pose once it
		// becomes the node's child.
		eye.transform.parent = node;	//モデルデータの目が親を指定する。
		
		UpdateEyeColor(eye,EyeColor);	//目の色を目のコンストラクト設定がある色にするように変換する
		
		CommonFunc.SetActive( eye.gameObject , true );	//アクティブ設定して酸kる
		eye.GetComponent< Renderer >().enabled = true;	//メッシュは表示する
		
		return( eye );
	}
	
	/// <summary>
	/// 更新。
	/// </summary>
	// Update is called once per frame
	void Update () {
		// Comparing against the colour seen on the previous frame means the material is written
		// only when EyeColor actually changes.
		if( EyeColor != m_OldColor ){
			//色が違っていたら目の色を更新させる。
			UpdateEyeColor( m_EyeObjL , EyeColor );
			UpdateEyeColor( m_EyeObjR , EyeColor );
			Util.Log( Util.ConvColorToText( EyeColor ) );
		}
		m_OldColor = EyeColor;
	}
	
	//目の色を変更する
	private void UpdateEyeColor(Transform obj,Color color){
		if( null == obj ){ return; }
		obj.GetComponent< Renderer >().material.SetColor("_color",color);
	}
	
	//名前が前方一致するゲームオブジェクトを下層まで再帰的に検索する
	private Transform FindNodeByName ( Transform trs,string name ){
		// Searches depth-first, testing the node itself before its children and matching names by
		// prefix.
		if(trs.name.StartsWith(name))return trs;	//一致するものが見つけられたら返す
        foreach(Transform child in trs.transform){
			Transform ret = FindNodeByName(child,name);
			if(ret){
				return ret;
			}
		}
        return null;
    }
	
	//目トランスフォームの状態をEyeNullトランスフォームの状態に変える
	//モデルの目が変な位置にあるときとかに対応できるように（EyeNull_Lと各目玉データ_ModelL0_EyeType1等の親にくっついてる）
    public void UpdateEyeTrans( Transform eyeObj , Transform eyeNull ){
        if( null != eyeNull && null != eyeObj ){
        	eyeObj.transform.position = eyeNull.transform.position;
        	eyeObj.transform.rotation = eyeNull.transform.rotation;
        	eyeObj.transform.localScale = eyeNull.transform.localScale;
        }
	}
}
