/*
 * Holds inspector-set references the plate reads: text meshes indexed by its text enums, stat
 * objects to hide, user-info objects, frame, sprite base and cool-time object.
 */
using UnityEngine;

/**
@brief 所詮ただのデータだけを管理するクラスです（ここで処理なんて書かねーよ？）
*/
public class MonsterInfoPlateAccessor : MonoBehaviour
{
    public GameObject[]	m_IrregularSpriteBaseNameTbl	= null;		// 情報表示（複数の情報表示が必要なところ）
    public tk2dTextMesh[]	m_TextMeshTbl				= null;		// 情報表示（テキストだけなど簡易的なもの）

    public GameObject[]	m_SpriteName_Attack				= null;		// 必要なら表示を消す項目
    public GameObject[]	m_SpriteNameTextMesh_Defense	= null;		// 必要なら表示を消す項目

    public GameObject[] m_SpriteNameTbl_UserInfo		= null;		// ユーザー情報

    public tk2dSprite	m_SpriteBase	= null;						// 明るさの読み取り用
    public GameObject	m_NotUseObj;

    public GameObject	m_FrameNormal		= null;					// 通常枠
}
