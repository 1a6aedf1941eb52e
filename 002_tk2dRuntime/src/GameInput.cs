/*
 * Wraps UnityEngine.Input so gameplay code can have its queries blocked. Two static bitmasks drive
 * this: s_Pause, with a bit per PauseType, makes every gated query report no input while any bit
 * is set, and s_DisableLayer, set through SetDisableLayerWithoutOne, blocks mouse and button
 * queries for chosen layers. Mouse and button queries also reject presses whose x position falls
 * in the blind strips at the left and right edges, as cached by GameInputScreen. Axes,
 * acceleration, gyro, touch lookup by index and the IME settings pass straight through.
 */
using UnityEngine;

/// <summary>
/// Mobage版の入力ブロック付きのインプットクラス
/// </summary>
public class GameInput
{
  /// <summary>
  /// Each value is a bit position in s_DisableLayer.
  /// </summary>
  public enum Layer
  {
    GAME = 0, // メイン
    LOGIN_INFO, // ログイン情報
    COMMON_WINDOW, // 共通ウィンドウ
    MENTOR_WINDOW, // 師匠ウィンドウ
  }
  /// <summary>
  /// Bit n set means layer n rejects mouse and button input; only ClearDisableLayer resets it.
  /// </summary>
  private static int   s_DisableLayer = 0;
  public static void SetDisableLayerWithoutOne( Layer layer )
  {
    // Sets every bit except the given layer's and ORs that into the mask, so calls accumulate.
    // Example: GAME then COMMON_WINDOW leaves all four layers blocked, because each call sets the
    // other's bit.
    s_DisableLayer |= ~(1 << ((int)layer));
  }
  public static void ClearDisableLayer()
  {
    s_DisableLayer = 0;
  }
  private static bool CheckDisableLayer( Layer layer )
  {
    int elm = (1 << ((int)layer));
    // A set bit means the layer is blocked.
    if( 0 == ( s_DisableLayer & elm ) )
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// 入力処理を一時停止する理由
  /// </summary>
  private enum PauseType
  {
    SceneLoad = 0,  // シーン読み込み中
    Indicator,      // インジケータ表示中
  }

  /// <summary>
  /// One bit per PauseType; input stays blocked until every reason has been cleared.
  /// </summary>
  private static int s_Pause = 0;

  // Unity標準のInputクラスで定義されているメソッドと同じメソッドを、
  // 独自Inputクラス経由で呼び出せるように中継を行っています。
  // 新しく対応する場合は、ここに定義しておけばUnity標準版に差し替えが可能になります。
  public static float GetAxis(string axisName)                { return Input.GetAxis(axisName); }
  public static float GetAxisRaw(string axisName)             { return Input.GetAxisRaw(axisName); }
  /// <summary>
  /// Key queries obey only the pause mask, not layers or the blind strips.
  /// </summary>
  public static bool GetKey(string name)                      { return IsEnable( Input.GetKey(name) ); }
  public static bool GetKey(KeyCode key)                      { return IsEnable( Input.GetKey(key) ); }
  public static bool GetKeyDown(string name)                  { return IsEnable( Input.GetKeyDown(name) ); }
  public static bool GetKeyDown(KeyCode key)                  { return IsEnable( Input.GetKeyDown(key) ); }
  public static bool GetKeyUp(string name)                    { return IsEnable( Input.GetKeyUp(name) ); }
  public static bool GetKeyUp(KeyCode key)                    { return IsEnable( Input.GetKeyUp(key) ); }
  public static string[] GetJoystickNames()                   { return Input.GetJoystickNames(); }
  public static bool GetMouseButton(int button, Layer layer = Layer.GAME)
  {
		// Mouse buttons go through every check in IsEnablePosCheck for the given layer, which
		// defaults to GAME.
		return IsEnablePosCheck(Input.GetMouseButton(button), layer);
  }
  public static bool GetMouseButtonDown(int button, Layer layer = Layer.GAME)
	{
		return IsEnablePosCheck(Input.GetMouseButtonDown(button), layer);
  }
  public static bool GetMouseButtonUp(int button, Layer layer = Layer.GAME)
	{
		return IsEnablePosCheck(Input.GetMouseButtonUp(button), layer);
  }
  public static bool GetButton(string buttonName, Layer layer = Layer.GAME)
  {
    // The gate is evaluated with true first, so Input.GetButton is only read when the pause state,
    // layer and pointer position allow it.
    return IsEnablePosCheck( true, layer ) ? Input.GetButton(buttonName):false;
  }
  public static bool GetButtonDown(string buttonName, Layer layer = Layer.GAME)
  {
    return IsEnablePosCheck( true, layer ) ? Input.GetButtonDown(buttonName):false;
  }
  public static bool GetButtonUp(string buttonName, Layer layer = Layer.GAME)
  {
    return IsEnablePosCheck( true, layer )?Input.GetButtonUp(buttonName):false;
  }
  public static void ResetInputAxes()                         { Input.ResetInputAxes(); }
  public static Touch GetTouch(int index)                     { return Input.GetTouch(index); }
  public static Gyroscope gyro                                { get { return Input.gyro; } }
  public static Vector3 mousePosition                         { get { return Input.mousePosition; } }
  public static bool anyKey                                   { get { return IsEnable( Input.anyKey ); } }   
  public static bool anyKeyDown                               { get { return IsEnable( Input.anyKeyDown ); } }
  /// <summary>
  /// While paused, typed text reads as null, touches as an empty array and touchCount as 0.
  /// </summary>
  public static string inputString                            { get { return IsEnable( true )?Input.inputString : null; } }
  public static Vector3 acceleration                          { get { return Input.acceleration; } }
  public static AccelerationEvent[] accelerationEvents        { get { return Input.accelerationEvents; } }
  public static int accelerationEventCount                    { get { return Input.accelerationEventCount; } }
  public static Touch[] touches                               { get { return IsEnable( true ) ? Input.touches : new Touch[0]; } }
  public static int touchCount                                { get { return IsEnable( true ) ? Input.touchCount : 0; } }
  public static bool multiTouchEnabled                       
  { 
    get { return Input.multiTouchEnabled; } 
    set { Input.multiTouchEnabled = value; }
  }

  /// <summary>
  /// 端末の向きを取得
  /// </summary>
  public static DeviceOrientation deviceOrientation           { get { return Input.deviceOrientation; } }
  public static IMECompositionMode imeCompositionMode
  {
    set
    {
      Input.imeCompositionMode = value;
    }
    get
    {
      return Input.imeCompositionMode;
    }
  }
  public static string compositionString
  {
    get
    {
      return Input.compositionString;
    }
  }
  public static Vector2 compositionCursorPos
  {
    set
    {
      Input.compositionCursorPos = value;
    }
    get
    {
      return Input.compositionCursorPos;
    }
  }

  /// <summary>
  /// 入力更新停止の設定（シーン読み込み用のフラグ）
  /// </summary>
  /// <param name="sw">trueの場合は入力更新停止</param>
  public static void SetSceneLoadPause( bool sw )
  {
    // Scene loading and the indicator use separate bits, so clearing one leaves input paused if
    // the other is still set.
    if( sw )
    {
      SetPauseFlag( (int)PauseType.SceneLoad );
    }
    else
    {
      ClearPauseFlag( (int)PauseType.SceneLoad );
    }
  }
  
  /// <summary>
  /// 入力更新停止の設定（インジケータ用のフラグ）
  /// </summary>
  /// <param name="sw">trueの場合は入力更新停止</param>
  public static void SetIndicatorPause( bool sw )
  {
    if( sw )
    {
      SetPauseFlag( (int)PauseType.Indicator );
    }
    else
    {
      ClearPauseFlag( (int)PauseType.Indicator );
    }
  }
  
  /// <summary>
  /// 入力しても大丈夫か判定する
  /// </summary>
  /// <param name="flag">入力されたかどうかのフラグ</param>
  /// <returns>無視する場合はfalse</returns>
  public static bool IsEnable( bool flag=true )
  {
    // Any pause bit overrides the raw flag.
    if (0 != s_Pause)
    {
      return false;
    }
    
    return flag;
  }
  
  /// <summary>
  /// 入力しても大丈夫か判定する：位置制限用
  /// </summary>
  /// <param name="flag">入力されたかどうかのフラグ</param>
  /// <returns>無視する場合はfalse</returns>
  public static bool IsEnablePosCheck( bool flag=true, Layer layer = Layer.GAME )
  {
    if( 0 != s_Pause )
    {
      return false;
    }
    if( false == flag )
    {
      return false;
    }
    if( true == CheckDisableLayer( layer ) )
    {
      return false;
    }
    // Example: with Screen.width 1000 and a blind width of 100, presses are accepted only for x
    // from 100 to 900.
    Vector3 mousePos  = GameInput.mousePosition;
    // Reads the width GameInputScreen cached in its last Update, not Blind directly.
    float gameSceneBlindWith = GameInputScreen.GetBlindWidth();
    if( gameSceneBlindWith > mousePos.x
    ||  ( Screen.width - gameSceneBlindWith ) < mousePos.x )
    {
      return false;
    }
    return flag;
  }

  /// <summary>
  /// ゲームスクリーン中でのマウス位置を取得
  /// </summary>
  /// <returns>ゲームスクリーン中でのマウス位置（左：0、右：1、下：0、上：1）</returns>
  public static Vector3 GetGameScreenMousePos()
  {
    Vector3 mousePos  = GameInput.mousePosition;
    float gameSceneBlindWith = Blind.GetBlindWidth();
    // x is normalized across the area between the blinds: width 1000, blind 100 and x 500 give
    // (500-100)/800 = 0.5.
    mousePos.x        = ( mousePos.x - gameSceneBlindWith ) / ( Screen.width - ( gameSceneBlindWith * 2.0f ) );
		mousePos.z        = 0.0f;
    if( Blind.EnableVerticalAdj )
    {
			// 拡大中？
			float rateToDefault = Blind.GetToDefaultRate();
			// Below 1 only a band of the screen height is visible. Example: height 1000 and rate
			// 0.8 give a band of 800 with 100 left on each side, so mouse y 900 maps to
			// (1000-900-100)/800 = 0.
			if(1f > rateToDefault)
			{
				// 拡大後のビューポートの高さを求める
				float viewportHeight = Screen.height * rateToDefault;
				// 左右のブラインドが始まるところから、見えている Viewport の左端までのサイズ
				float viewportBottomRase = 0.5f * (Screen.height - viewportHeight);
				// 見えている絵面内での正規化
				mousePos.y        = (Screen.height - mousePos.y - viewportBottomRase) / viewportHeight;
			}
			else
			{
				// y is flipped: mouse y at the top of the screen gives 0 and at the bottom gives
				// 1.
				mousePos.y        = ( Screen.height - mousePos.y ) / Screen.height;
			}
    }
    else
    {
      mousePos.y        = ( Screen.height - mousePos.y ) / Screen.height;
    }
    return mousePos;
  }
  
  private static void SetPauseFlag( int flag )
  {
    // The flag is masked to 0-31 so the shift stays within the int.
    s_Pause |= ( 1 << (flag&0x1f) );
  }
  
  private static void ClearPauseFlag( int flag )
  {
    s_Pause &= ~( 1 << (flag&0x1f) );
  }
}
