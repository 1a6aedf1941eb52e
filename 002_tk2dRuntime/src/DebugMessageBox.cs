/*
 * Debug screen that exercises MobageMessageBox: it fetches entries from a fixed discussion, posts
 * a test entry, and checks words for profanity. Each call reports through a callback that writes
 * debugPrint, shown along the bottom edge. Buttons go in a two-column grid whose counters reset
 * every GUI pass.
 */
using UnityEngine;

public class DebugMessageBox : MonoBehaviour {
	string debugPrint;
	int buttonWidth;
	int buttonHeight;
	
	public int communityButtonWidth;
	public int communityButtonHeight;
	
	/// <summary>
	/// Test inputs sent in turn to the profanity check; m_ProfanityWordIdx cycles through them.
	/// </summary>
	private string[] word = {"Aaa", "okokok", "hogehoge", "sex"};
	private int m_ProfanityWordIdx;
	
	
	void Start () {
		debugPrint = "MobageUnitySDK SampleApplication Started";
	}
	
	void Awake () {
	}
	
	void Update (){
		int width = Screen.width;
		int height = Screen.height;
		double rate = 0;
		
		if(width > height){
			rate = height;
		}
		else {
			rate = width;
		}
		// Sizes the community button to 11.875% of the shorter screen side, e.g. 640 px gives 76.
		rate = rate * 0.118750;
		
		communityButtonWidth = (int)rate;
		communityButtonHeight = (int)rate;
	}
	
	private void CallbackGetEntriesEnd(MobageMessageBox.Data data)
	{
		debugPrint = data.owner_id.ToString();
		for( int ii = 0; ii < data.msg.Length; ii++ ){
			MobageMessageBox.Message msg = data.msg[ ii ];
			Util.Log( msg.user_id + " " + msg.text );
		}
	}

	private void onCreateEntryEnd(bool success)
	{
		debugPrint = success.ToString();
	}

	private void onMessageProfanityEnd(bool result)
	{
		debugPrint = "profanity:::" + result.ToString();
	}
	
	void OnGUI () {
		resetButton();
		
		int discussionId = 62399;
		
		// The test buttons are hidden while MobageBalanceButton reports its status as true.
		if(!MobageBalanceButton.BalanceButtonStatus){
			if (makeButton ("get text "))
			{
				MobageMessageBox.GetEntries(discussionId, 0, 10, CallbackGetEntriesEnd);
			}
			
			
			if (makeButton ("send msg"))
			{
				MobageMessageBox.CreateEntry(discussionId, 121, "test msg", onCreateEntryEnd);
			}

			if (makeButton ("profanity"))
			{
				MobageMessageBox.CheckMessageProfanity(word[m_ProfanityWordIdx],onMessageProfanityEnd);
				m_ProfanityWordIdx++;
				if(word.Length <= m_ProfanityWordIdx){
					m_ProfanityWordIdx = 0;
				}
			}

		}
		
		// 一番下に必ず表示しておく
		showMessage(debugPrint);
	}
	
	/// <summary>
	/// Must run at the start of each OnGUI pass so makeButton lays buttons out from the top-left
	/// again.
	/// </summary>
	private void resetButton () {
		buttonWidth = 0;
		buttonHeight = 0;
	}
	
	private void showMessage (string message) {
		int screenWidth = Screen.width;
		int labelHeight = 40;
		GUI.Label (new Rect (10, Screen.height - labelHeight, screenWidth, labelHeight), message);
	}
	
	bool makeButton (string label) {
		int screenWidth = Screen.width;
		int maxButton = 2;
		// Buttons are half the screen width minus 2 px wide and a tenth of the width minus 2 px
		// tall, below the community button; every second button starts a row. E.g. at 640 px: 318
		// by 62, the second at x = 320.
		int spaceX = (screenWidth / maxButton) - 2;
		// 余白は10%
		int spaceY = screenWidth / 10 - 2;
		bool result = GUI.Button(new Rect (1 + buttonWidth * (spaceX + 1), communityButtonHeight + 1 + buttonHeight * (spaceY + 1), spaceX, spaceY), label);
		buttonWidth++;
		if(buttonWidth == maxButton){
			buttonWidth = 0;
			buttonHeight++;
		}
		return result;
	}
	
	bool makeMobageButton () {
		bool result = true;
		result = GUI.Button(new Rect (0,0, communityButtonWidth, communityButtonHeight), string.Empty);
		
		return result;
	}
	
}
