/*
 * Looks up three named children under a UI object (a base sprite, an icon sprite and a text mesh)
 * and hides each one. Initialize returns false at the first missing child; objects found before it
 * stay hidden and later fields stay unset.
 */
using UnityEngine;

public class Tansaku_News : MonoBehaviour
{
    private tk2dSprite m_NewsBase;
    private tk2dSprite m_NewsIcon;
    private tk2dTextMesh m_NewsText;

    // オブジェクト名
    private string m_BaseName = "News_Base";
    private string m_IconName = "News_Icon";
    private string m_TextName = "Text_News";

    /// <summary> 
    /// 初期化
    /// </summary>
    public bool Initialize( GameObject objUI )
    {
        // 土台のスプライトを取得
        m_NewsBase = TansakuUtil.SearchChildSprite( objUI, m_BaseName );
        if( m_NewsBase == null) {
            return false;
        }
        CommonFunc.SetActive( m_NewsBase.gameObject, false );

        // アイコンのスプライトを取得
        m_NewsIcon = TansakuUtil.SearchChildSprite( objUI, m_IconName );
        if( m_NewsIcon == null) {
            return false;
        }
        CommonFunc.SetActive( m_NewsIcon.gameObject, false );

        // テキストを取得
        m_NewsText = TansakuUtil.SearchChildTextMesh( objUI, m_TextName );
        if( m_NewsText == null) {
            return false;
        }
        CommonFunc.SetActive( m_NewsText.gameObject, false );

        return true;
    }
}
