/*
 * Keeps one clip looping. Awake registers Clip on the object's Animation under the name "Loop" and
 * plays it, and every Update replays it whenever IsAnimPlaying reports false.
 */
using UnityEngine;

/// <summary>
/// ループアニメーションシーンに貼っとくと勝手に再生してくれます。
/// シーンにアニメーションを加えるだけでは動かないかもしれないのでその対応として作成しました。
/// <list type="table">
/// <item>
///  <term>メモ</term>
///   <description>-</description>
/// </item>
/// </list>
/// </summary>

//*********************************************************
public class CommonLoopAnim : MonoBehaviour {
	public AnimationClip Clip;
	
	void Awake() {
		Animation anim = gameObject.GetComponent< Animation >();
		anim.AddClip( Clip , "Loop" );
        anim.Play( "Loop" );
    }
	
	//再生中かどうか調べる
	public bool IsAnimPlaying() {
		Animation anim = gameObject.GetComponent< Animation >();
		foreach( AnimationState state in anim ) {
			// The first ClampForever state decides alone: it counts as playing only while its time
			// is below its length, because anim.isPlaying stays true for such a state after it
			// reaches its end.
			if (state.wrapMode == WrapMode.ClampForever) {
				//ClampForeverのアニメはtimeがあるうちは再生中とみなす
				return( state.length > state.time );
			}
		}
		return( anim.isPlaying );
	}

    void Update() {
		Animation anim = gameObject.GetComponent< Animation >();
        if (!IsAnimPlaying()) {
            anim.Play( "Loop" );
        }
    }
	
// end Of Class
}
