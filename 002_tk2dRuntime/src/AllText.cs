/// <summary>
/// Holds the program's user-facing Japanese text as public static fields and hands it out through
/// two GetString overloads. Each plain field is a one-element string array. Each ordered label set
/// is a one-element array whose single entry is itself a string array. GetString always reads
/// element zero, so that slot is the only one that matters. Many entries are composite format
/// strings with numbered placeholders a caller fills in, some with an alignment width such as {0,
/// 2}; others are bare fragments meant to sit next to a number or another fragment. No field is
/// readonly, so any code can replace an array or its element at run time and later GetString calls
/// return the new text.
/// </summary>
public class AllText
{
	/* 定義体宣言 */
	public static string[] CommonMoney = {"J"};
	/// <summary>
	/// Long name of the currency whose short symbol "J" sits in CommonMoney. Texts that show an
	/// amount inline, such as HappyBellInfo's "100J", use the short form, while dialogs spell out
	/// the long name.
	/// </summary>
	public static string[] CommonMoneyName = {"ジュエリ"};
	public static string[] CommonSummonPoint = {"サモンポイント"};
	public static string[] CommonSummonMC = {"モバコイン"};
	/// <summary>
	/// Short form of the coin name; CommonSummonBC2 holds the long form. SummonUseBC and
	/// SummonSetUseBC embed the short "BC" directly in their text rather than reading this field.
	/// </summary>
	public static string[] CommonSummonBC = {"BC"};
	public static string[] CommonSummonBC2 = {"バディコイン"};
	/// <summary>
	/// Short and long forms of a second coin name, paired the same way as CommonSummonBC and
	/// CommonSummonBC2. The short form is the long form's first letter followed by "BC".
	/// </summary>
	public static string[] CommonSummonABC = {"aBC"};
	public static string[] CommonSummonABC2 = {"aバディコイン"};
	public static string[] CommonParamMoney = {"所持金"};
	public static string[] CommonParamItemNum = {"アイテム数"};
	public static string[] CommonParamHP = {"HP"};
	public static string[] CommonParamAttack = {"攻撃力"};
	public static string[] CommonParamDefence = {"防御力"};
	public static string[] CommonParamSpeed = {"すばやさ"};
	public static string[] CommonParamCritical = {"クリティカル"};
	public static string[] CommonParamCost = {"コスト"};
	/// <summary>
	/// One placeholder for the rank number; formatting with 5 gives "ランク5", with no space between
	/// word and number.
	/// </summary>
	public static string[] CommonRank = { "ランク{0}" };
	public static string[] CommonOK = {"OK"};
	public static string[] CommonYes = {"はい"};
	public static string[] CommonNo = {"いいえ"};
	public static string[] CommonPagePrev = {"戻る"};
	public static string[] CommonPageNext = {"次へ"};
	public static string[] CommonClose = { "閉じる" };
	public static string[] CommonCancel = {"キャンセル"};
	public static string[] CommonSell = {"売る"};
	public static string[] CommonUse = {"使う"};
	public static string[] CommonSelect = {"選ぶ"};
	public static string[] CommonDetail = {"詳細"};
	public static string[] CommonMonster = { "魔獣" };
	public static string[] CommonKit = { "キット" };
	public static string[] CommonMaterial = {"素材"};
	public static string[] CommonFood = {"エサ"};
	public static string[] CommonItem = {"アイテム"};
	public static string[] CommonBuy = {"購入する"};
	public static string[] CommonBuyItem = {"アイテム購入"};
	/// <summary>
	/// A word for "unlimited" shown where a count would otherwise appear. It is plain text, so
	/// nothing can parse it back into a number.
	/// </summary>
	public static string[] CommonNumInfinity = { "無限" };
	/// <summary>
	/// Ends in " : " with no placeholder, so any period shown after it has to be appended by the
	/// caller. HomeInfoPresentLimit holds the same label with a {0} slot built in.
	/// </summary>
	public static string[] CommonPeriodToReceive = { "受け取り期間 : " };
	public static string[] CommonCheckNow = {"すぐに確認"};
	public static string[] CommonCheckLater = {"あとで"};
	public static string[] CommonReceiveButtonText = {"報酬を受け取る"};
	public static string[] CommonKeijiban = { "掲示板" };
	public static string[] CommonSummon = {"サモン"};
	public static string[] CommonStorage = {"倉庫"};
	/// <summary>
	/// The counter suffix follows the number directly: 3 gives "3個". CommonCount and CommonRanking
	/// below work the same way with "回" (times) and "位" (place).
	/// </summary>
	public static string[] CommonItemNum = { "{0}個"};
	public static string[] CommonCount = { "{0}回" };
	public static string[] CommonRanking = {"{0}位"};
	public static string[] CommonError = { "エラー" };
	/// <summary>
	/// A lone word meaning "remaining", with no placeholder, so any count has to be placed next to
	/// it.
	/// </summary>
	public static string[] CommonReminder = {"あと"};
	public static string[] CommonGet = {"ゲット！"};
	public static string[] CommonLimited = {"限定！"};
	public static string[] CommonAchievement = { "達成" };
	/// <summary>
	/// Needs two arguments in this order: {0} is the name of whatever was spent, and {1} is the
	/// error code on the last line. If it is formatted with only one argument, string.Format throws
	/// FormatException because {1} has no value.
	/// </summary>
	public static string[] CommonPurchaseErrorMsg =
	{"通信エラーが発生しました。\n\n{0}が消費されている場合、\nある程度の時間が経過することで返還されます。\n大変ご迷惑をおかけしますがしばらくお待ちください。\n\nエラーコード：{1}"};
	/// <summary>
	/// Same error-code wording as CommonPurchaseErrorMsg, without the refund paragraph, so the code
	/// is {0} here rather than {1}.
	/// </summary>
	public static string[] CommonServerErrorMsg =
	{"通信エラーが発生しました。\n\nエラーコード：{0}"};
	/// <summary>
	/// Multiplication sign padded with a half-width space on each side, so "A"+this+"3" reads "A ×
	/// 3" without the caller adding spaces.
	/// </summary>
	public static string[] CommonKakeru = {" × "};
	public static string[] CommonNothing = {"なし"};
	public static string[] CommonRightArrow = {"→"};
	public static string[] CommonLeftArrow = {"←"};
	public static string[] CommonEventOpen = { "開催中" };
	public static string[] DialogueInfo = {"確認"};
	public static string[] DialogueExit = {"アプリケーションを終了しますか？"};
	/// <summary>
	/// Message shown while update data downloads. It ends in four literal dots, not an ellipsis
	/// character.
	/// </summary>
	public static string[] TitleDownloadInfo = {"更新データをダウンロードしています...."};
	/// <summary>
	/// {0} is the owner's name placed before "のホーム" (home of), so "X" becomes "Xのホーム".
	/// </summary>
	public static string[] HomeOwner = {"{0}のホーム"};
	/// <summary>
	/// Line breaks are fixed with \n inside the text, so the wrap point does not depend on the
	/// width of the label that shows it.
	/// </summary>
	public static string[] HomeCapacityOverNoMonster = {"ホームにモンスターを\n配置してください"};
	public static string[] HomeCapacityOverStorageMax =
	{"倉庫の上限を超えています。\nキット開発や売却をして倉庫を整理してください。\n倉庫がいっぱいだと探索に出発できません。"};
	public static string[] HomeButtonTutorial = {"養成所"};
	public static string[] HomeButtonTansaku = {"探索"};
	public static string[] HomeButtonCraft = {"開発"};
	public static string[] HomeButtonSummon = {"サモン"};
	public static string[] HomeButtonParty = {"パーティー"};
	public static string[] HomeButtonNews = {"お知らせ"};
	public static string[] HomeButtonShop = {"ショップ"};
	public static string[] HomeButtonFriend = {"フレンド"};
	public static string[] HomeButtonTrade = {"トレード"};
	public static string[] HomeButtonInvitation = {"招待"};
	public static string[] HomeButtonOption = {"設定/情報"};
	public static string[] HomeButtonStorage = {"倉庫"};
	public static string[] HomeButtonKeijiban = {"マイ掲示板"};
	public static string[] HomeButtonEquip = {"装備"};
	public static string[] HomeQuestResumeCheck = {"探索中のデータがあります"};
	public static string[] HomeQuestContinue = {"続きから"};
	public static string[] HomeQuestReselect = {"クエストを選び直す"};
	/// <summary>
	/// Asks before discarding suspended quest data. It warns that items and money picked up are
	/// only gained by clearing the quest.
	/// </summary>
	public static string[] HomeQuestDestroyCheck = {"中断データを破棄しますがよろしいですか？\n手に入れたアイテムとジュエリは\nクエストをクリアしないと獲得できません"};
	/// <summary>
	/// Variant of the discard question shown when another action, here a party change, is blocked
	/// by existing quest data.
	/// </summary>
	public static string[] HomeQuestDestroyCheckForOtherAction = {"探索中のデータが存在するため\nパーティの変更はできません。\n中断データを破棄しますか？"};
	public static string[] HomeEventInfo = {"巨獣討伐情報"};
	public static string[] HomeEventNoEntry = {"参加していません"};
	public static string[] HomeEventEntry = {"参加中"};
	/// <summary>
	/// {0} is the total number of participants and {1} is the rank, following Japanese word order.
	/// With 1200 and 35 it reads "1200人中35位" (35th of 1200); swapping the arguments inverts the
	/// meaning.
	/// </summary>
	public static string[] HomeEventRanking = {"{0}人中{1}位"};
	/// <summary>
	/// Three placeholders filled as year, month and day in that order, ending in "まで" (until).
	/// </summary>
	public static string[] HomOldEventAward = { "{0}年{1}月{2}日まで" };
	public static string[] HomeTutorialLabel = {"養成所"};
	/// <summary>
	/// Five fixed lines of intro text for the tutorial screen; each \n is a hard wrap.
	/// </summary>
	public static string[] HomeTutorialTitle =
	{"ここでは一人前のバディナイト\nになるためのさまざまな講習を\n受けられる。\n目標毎に報酬を用意してある\nので、どんどん挑戦しよう！"};
	public static string[] HomeTutorialReceive =
	{"目標達成\nおめでとうございます。\n報酬がプレゼントボックスに送られました。"};
	public static string[] HomeTutorialViewDone = {"達成済みの講習を表示する"};
	public static string[] HomeTutorialRewardTitle = {"達成報酬"};
	public static string[] HomeTutorialRewardCond = {"達成目標"};
	public static string[] HomeTutorialRewardYet = {"未達成"};
	public static string[] HomePartyTitle = { "パーティー編成" };
	public static string[] HomePartyInfo = {"デッキの魔獣を選択して下さい。"};
	/// <summary>
	/// {0} is the cost in use and {1} the limit. 12 and 30 produce "使用コスト12/30".
	/// </summary>
	public static string[] HomePartyCost = { "使用コスト{0}/{1}" };
	public static string[] HomePartyTotalStatusTitle = { "トータルステータス" };
	public static string[] HomePartyFriendSupporterTitle = { "ゲストサポーター" };
	/// <summary>
	/// Explains that the selected monster accompanies friends' and other players' expeditions. The
	/// break after "探索に" is hard-coded.
	/// </summary>
	public static string[] HomePartyFriendSupporterInfo =
	{"この魔獣がフレンドや他プレイヤーの探索に\n同行します。"};
	/// <summary>
	/// Asked when the chosen monster is already in another slot; answering yes swaps them, per the
	/// text.
	/// </summary>
	public static string[] HomePartyCheckExchange = {"別のスロットで\n選択中の魔獣です。\n入れ替えますか？"};
	/// <summary>
	/// Shown instead of the swap question when the monster already fills the main slot, so no swap
	/// is offered.
	/// </summary>
	public static string[] HomePartyCannotExchange = {"メインスロットで\nすでに選択中の魔獣です。"};
	public static string[] FriendTitle = { "フレンドリスト" };
	/// <summary>
	/// {0} is the current friend count and {1} the maximum: 12 and 50 give "12/50人".
	/// </summary>
	public static string[] FriendNum = { "{0}/{1}人" };
	public static string[] FriendButtonFriend = { "フレンド" };
	public static string[] FriendButtonInvite = { "おさそい" };
	public static string[] FriendButtonSearch = {"探す"};
	public static string[] FriendInviteSelect = { "えらぶ" };
	/// <summary>
	/// {0} is the requesting player's name, followed by the honorific "さん".
	/// </summary>
	public static string[] FriendInviteSelectInfo = { "{0}さんからフレンド申請がきています" };
	public static string[] FriendInviteAcceptQuestion = {"フレンド申請を承認してよろしいですか？"};
	public static string[] FriendInviteAccept = {"承認"};
	public static string[] FriendInviteDenyQuestion = {"フレンド申請を拒否してよろしいですか？"};
	public static string[] FriendInviteDeny = {"拒否"};
	public static string[] HomeFriendSearchRecomend = {"オススメ検索"};
	public static string[] HomeFriendSearchSearch = {"名前で検索"};
	public static string[] HomeFriendSearchButton = {"検索"};
	/// <summary>
	/// {0} is the other player's name; the message says that player's friend list is full.
	/// </summary>
	public static string[] FriendInviteFailed =
	{"{0}さんは、\nフレンドの上限に達してしまっています。"};
	public static string[] HomeInviteTitle1 = {"モバ友を招待"};
	public static string[] HomeInviteTitle2 = {"友達を招待"};
	public static string[] HomeInviteInfo1 =
	{"あなたのモバ友を「バディーモンスター」に招待しよう！"};
	public static string[] HomeInviteInvitee = {"招待済み人数"};
	public static string[] HomeInviteInviteeNum = { "{0}人" };
	public static string[] HomeInviteInfo2 =
	{"あなたと誘ったお友達両方に特典があります。\n是非友達を招待して沢山特典を手に入れよう！"};
	public static string[] HomeInviteInfo3 = {"あなたの招待IDをお友達に伝えよう！"};
	/// <summary>
	/// Long invitation help text. Its last two lines repeat HomeInviteInfo2 word for word, so an
	/// edit to one does not carry over to the other.
	/// </summary>
	public static string[] HomeInviteInfo4 =
	{"あなたの招待IDをお友達に伝えよう！\n「バディーモンスター」をインストールしてもらい、\n伝えた招待IDを入力してもらうだけで完了です。\nあなたと誘ったお友達両方に特典があります。\n是非友達を招待して沢山特典を手に入れよう！"};
	/// <summary>
	/// Text a player copies to share. {0} is the invite ID and {1} the app link, each on its own
	/// line under a full-width "■" heading. The letters "ＩＤ" and "ＵＲＬ" are full-width characters,
	/// unlike the "ID" in other fields.
	/// </summary>
	public static string[] HomeInviteCopyText =
	{"一緒に「バディモンスター」を遊ぼう！\n招待ＩＤを教えるので、ゲーム内で入力してね。\n招待ＩＤを入力すると、お互いに素敵なアイテムなどの特典がいろいろ手に入るよ。\n\n■招待ＩＤ\n{0}\n\n■アプリＵＲＬ\n{1}"};
	public static string[] HomeInviteCopyID = {"IDコピー"};
	public static string[] HomeInviteInputID = {"招待IDを入力する"};
	public static string[] HomeInviteInputSend = {"送信"};
	/// <summary>
	/// Rejects a malformed ID and asks for half-width digits. A half-width space sits before the
	/// line break.
	/// </summary>
	public static string[] HomeInviteInputWarning = {"入力されたIDが不正です。 \n半角数字で入力してください。"};
	public static string[] HomeInviteCopyDone = {"コピーしました"};
	public static string[] HomeInviteInvite = {"招待する"};
	public static string[] HomeInviteCheck = {"招待特典の確認"};
	public static string[] HomeInviteReward = {"招待特典内容"};
	public static string[] HomeInviteRewardInfo =
	{"招待した人数が増えるたびに、貰える特典が\nグレードアップしていきます！沢山招待しましょう！"};
	public static string[] HomeInviteRewardGet = {"受け取る"};
	public static string[] HomeInviteRewardYet = {"未達成"};
	public static string[] HomeInviteRewardDone = {"招待達成！"};
	public static string[] HomeInviteRewardPersonNum = { "{0}人" };
	public static string[] HomeInfoNews = {"お知らせ"};
	public static string[] HomeInfoPresent = {"プレゼント"};
	/// <summary>
	/// One inner array of two tab labels, community at index 0 and history at index 1. The jagged
	/// GetString overload returns this inner array.
	/// </summary>
	public static string[][] HomeInfoHistory = {new string[]{"コミュニティ","ヒストリー"}};
	/// <summary>
	/// {0} is the item name and {1} the count, separated by a half-width space: "X" and 3 give "X
	/// 3個".
	/// </summary>
	public static string[] HomeInfoPresentItem = { "{0} {1}個" };
	public static string[] HomeInfoPresentAccept = {"受け取る"};
	/// <summary>
	/// Same label as CommonPeriodToReceive, but with the period slot {0} built into the string.
	/// </summary>
	public static string[] HomeInfoPresentLimit = { "受け取り期間 : {0}" };
	/// <summary>
	/// Each history line takes the other player's name as {0} followed by "さん". The entries differ
	/// only in the event described: friend added, cheer sent or received, bell sent or received,
	/// invite, or support.
	/// </summary>
	public static string[] HomeCommunityHistory_Friend = { "{0}さんとフレンドになったよ" };
	public static string[] HomeCommunityHistory_SendYell = { "{0}さんにエールをあげたよ" };
	public static string[] HomeCommunityHistory_RecvYell = { "{0}さんからエールをもらったよ" };
	public static string[] HomeCommunityHistory_SendHappy = { "{0}さんにハッピーベルをあげたよ" };
	public static string[] HomeCommunityHistory_RecvHappy = { "{0}さんからハッピーベルをもらったよ" };
	public static string[] HomeCommunityHistory_Invite = { "{0}さんから招待を受けました！" };
	public static string[] HomeCommunityHistory_FriendSupport = { "あなたの魔獣が{0}さんの探索に同行したよ" };
	public static string[] HomeCommunityHistory_EventBossRush = { "あなたの魔獣が{0}さんのサポートをしたよ" };
	public static string[] KeijibanBtnText = {"書き込む"};
	public static string[] KeijibanWriteInfo = {"※絵文字等、入力できない文字があります。"};
	/// <summary>
	/// Placeholder text for the board entry. The limit of 40 characters is typed into the text, not
	/// formatted in.
	/// </summary>
	public static string[] KeijibanDefaultMessage = {"40文字までメッセージを書き込めます"};
	public static string[] KeijibanWriteOk = {"メッセージを書き込みました。"};
	/// <summary>
	/// Repeats the 40-character limit as the literal "[40]". If the limit changes, this text and
	/// KeijibanDefaultMessage both need editing, since neither takes a placeholder.
	/// </summary>
	public static string[] KeijibanOverWarning = {"書き込まれたメッセージが[40]文字を超えています。"};
	/// <summary>
	/// {0} is placed after a line break, so the rejected message shows on its own line below the
	/// explanation.
	/// </summary>
	public static string[] KeijibanStringDenied = {"以下のメッセージは入力することができません。\n{0}"};
	public static string[] KeijibanStringError = {"入力できない文字が含まれています。"};
	/// <summary>
	/// The limit is given two ways: 6 full-width or 12 half-width characters. That is the 2:1 width
	/// ratio between the two character kinds.
	/// </summary>
	public static string[] KeijibanGradeError =
	{"かんたん会員の方は、\n全角6文字もしくは半角12文字\n以上のメッセージを入力する事は出来ません。"};
	/// <summary>
	/// Generic error title and messages for the platform service: general failure, blacklisted
	/// account, write failure, unusable characters and inappropriate words.
	/// </summary>
	public static string[] MobageErrorTitle = {"エラー"};
	public static string[] MobageErrorMessage = {"エラーが発生しました"};
	public static string[] MobageErrorMessageBlackList = {"ブラックリストに登録されています"};
	public static string[] MobageErrorMessageWriteError = {"書き込みに失敗しました"};
	public static string[] MobageErrorMessageStringError = {"使用できない文字が含まれます"};
	public static string[] MobageErrorMessageStringDenied = {"不適切な言葉が含まれます"};
	/// <summary>
	/// States that no storage for external files is available and that the application will close.
	/// </summary>
	public static string[] MobageErrorNoDevice =
	{"外部ファイル用のストレージがありません。アプリケーションを終了します。"};
	public static string[] MobageErrorNoLoginUser = {"Mobageへログインしていないアカウントです"};
	public static string[] QuestGetItemList = {"手に入れたもの"};
	/// <summary>
	/// Explains that items found appear in storage only once the quest is completed and are lost if
	/// the quest is discarded.
	/// </summary>
	public static string[] QuestGetItemListInfo = {"クエストをコンプリートすると倉庫に追加されます。\nクエストを破棄すると失われます。"};
	public static string[] QuestRecoverDonotNeed = {"HPは満タンです。\n回復する必要はありません。"};
	public static string[] QuestGetJewel = {"宝玉を手に入れた"};
	public static string[] QuestErrorBackHome = {"ホーム画面に戻ります。"};
	public static string[] QuestErrorDisconnect = {"ネットワークに接続できません。"};
	public static string[] QuestErrorTimeout = {"タイムアウトしました。"};
	public static string[] QuestErrorServerErr = {"サーバーエラーが発生しました。"};
	public static string[] QuestErrorWwwClassErr = {"通信に失敗しました。"};
	public static string[] QuestErrorDefault = {"ネットワークエラーが発生しました。"};
	/// <summary>
	/// First half of a phrase whose second half, "を増やす" (increase), is in QuestEventDigMaxUp_2.
	/// Neither reads as a sentence alone.
	/// </summary>
	public static string[] QuestEventDigMaxUp = {"最大掘り力"};
	public static string[] QuestEventDigMaxUp_2 = {"を増やす"};
	/// <summary>
	/// {0} is a step count: 5 gives "5歩で掘り力回復", recovering dig power every 5 steps.
	/// </summary>
	public static string[] QuestEventDigRecoveryCount = { "{0}歩で掘り力回復" };
	/// <summary>
	/// {0} is the finder's order and {1} the total players, inside full-width parentheses: 3 and 20
	/// give "（3番目/20人中）".
	/// </summary>
	public static string[] QuestEventDigTreasureGet = {"お宝情報に書かれた宝だ！\n（{0}番目/{1}人中）"};
	/// <summary>
	/// Each line ends in a half-width space before its break, unlike most multi-line entries here.
	/// </summary>
	public static string[] QuestEventDigTreasureEmpty =
	{"地面が掘り返された跡がある。 \nどうやらお宝情報に書かれた宝は、 \n他の人に取られてしまったようだ…。"};
	public static string[] QuestEventDig_DigDisable = {"このクエスト中は、\nこのマスではもう穴掘りはできません。"};
	public static string[] QuestEventDig_DigPowRecvMax = {"掘り力が全回復した！"};
	/// <summary>
	/// Five dig messages from rank A down to E share one {0} slot for the depth in meters. Only the
	/// adverb changes, from the strongest wording at A to the most laboured at E.
	/// </summary>
	public static string[] QuestEventDig_DigRankA = { "相棒はこれ以上無い勢いで{0}m掘った。" };
	public static string[] QuestEventDig_DigRankB = { "相棒はものすごい勢いで{0}m掘った。" };
	public static string[] QuestEventDig_DigRankC = { "相棒は勢いよく{0}m掘った。" };
	public static string[] QuestEventDig_DigRankD = { "相棒は一生懸命{0}m掘った。" };
	public static string[] QuestEventDig_DigRankE = { "相棒は苦労しながらも{0}m掘った。" };
	/// <summary>
	/// {0} is the point amount, placed before the unit "Pt".
	/// </summary>
	public static string[] QuestEventDig_DigScore = { "発掘Ptを{0}Pt獲得！" };
	public static string[] QuestEventDig_EventEnd = {"イベントが終了してしまったため、\n無効となります。"};
	public static string[] QuestEventDig_ResultGetItem = { "アイテムを{0}個掘り当てた！" };
	public static string[] QuestEventDig_ResultTrap = {"トラップを掘り当ててしまった！"};
	public static string[] QuestEventDig_ResultSpring = {"回復の泉を掘り当てた！"};
	public static string[] QuestEventDig_ResultSpringDig = {"掘り力回復の泉を掘り当てた！"};
	public static string[] QuestEventDigBtn_RankingAward = {"個人特典"};
	public static string[] QuestEventHelp = {"イベントのヘルプを読む"};
	public static string[] QuestEventHelpTitle = {"ヘルプ"};
	public static string[] QuestEventMedalNum = { "{0}枚" };
	public static string[] QuestEventRankingAwardTitle = {"ランキング特典"};
	/// <summary>
	/// {0} is the area name and {1} the reward in the game currency. The reward is followed by the
	/// currency name written out, not read from CommonMoneyName.
	/// </summary>
	public static string[] QuestConditionInfoGoal =
	{"{0}内の\n指定された地点を目指せ！\n\n指定した地点に到達したらクエストコンプリートだ。\n報酬として{1}ジュエリを与えよう。"};
	/// <summary>
	/// Boss-hunt version of the goal text, with the same two slots in the same order: area, then
	/// reward.
	/// </summary>
	public static string[] QuestConditionInfoBoss =
	{"{0}のどこかに潜む\n魔獣を討伐せよ！\n\n魔獣の討伐に成功したらクエストコンプリートだ。\n報酬として{1}ジュエリを与えよう。"};
	/// <summary>
	/// Short forms of the two quest-condition texts. They keep only the area slot {0} and drop the
	/// reward sentence.
	/// </summary>
	public static string[] QuestConditionInfoLiteGoal = {"{0}内の\n指定された地点を目指せ！"};
	public static string[] QuestConditionInfoLiteBoss = {"{0}の\nどこかに潜む魔獣を討伐せよ！"};
	public static string[] QuestGetYell = {"{0}さんから\nエールが届きました！"};
	public static string[] QuestGetItem = { "アイテムを{0}個手に入れた。" };
	public static string[] QuestSearchSkill = {"サーチスキル発動！"};
	public static string[] QuestSpring = {"回復の泉だ！"};
	public static string[] QuestTrapAvoid = {"サーチスキル発動！\nトラップ回避！"};
	/// <summary>
	/// {0} is a percentage followed by a half-width "%"; 30 gives "ダメージを30%軽減".
	/// </summary>
	public static string[] QuestTrapReduce = { "サーチスキル発動！\nトラップダメージを{0}%軽減！" };
	public static string[] QuestTrap = {"トラップだ！"};
	public static string[] QuestRecoverButtonText = {"回復する"};
	public static string[] QuestRecoverButtonTextNoItem = {"今すぐゲット"};
	public static string[] QuestRecoverHpInfo = {"医療キットを使用しますか？"};
	public static string[] QuestRecoverTpInfo =
	{"探索力が足りません！\nトレジャーポーションを使用して\n探索力を回復させますか？"};
	/// <summary>
	/// Ends with a slash and no number, so the count shown after it must be appended by the caller.
	/// </summary>
	public static string[] QuestRecoverItemNum = {"所持数/"};
	public static string[] QuestMonsterSelectTitle = {"モンスターリスト"};
	public static string[] QuestMonsterSelectDeselect = {"選択解除"};
	/// <summary>
	/// The three skill labels each hold five characters, then a full-width space and colon, so they
	/// line up when stacked.
	/// </summary>
	public static string[] QuestMonsterSelectSkill01 = {"通常スキル　："};
	public static string[] QuestMonsterSelectSkill02 = {"補助スキル　："};
	public static string[] QuestMonsterSelectSkill03 = {"特殊スキル　："};
	public static string[] QuestSelectTitle = {"クエストを選択してください。"};
	public static string[] QuestSelectMapBtn = {"広域マップ"};
	public static string[] QuestSelectAreaTitle = {"エリアを選択してください。"};
	public static string[] QuestSelectLevelTitle = {"レベルを選択してください"};
	/// <summary>
	/// Six difficulty labels in one inner array, from beginner at index 0 to heroic at index 5.
	/// Reordering them changes which label any index returns.
	/// </summary>
	public static string[][] QuestSelectLevelLabel = {new string[]{"ビギナー", "カジュアル", "ノーマル",
	                                                              "セミハードコア", "ハードコア",
	                                                              "ヒロイック"}};
	public static string[] QuestSelectReturnMapBtn = {"マップに戻る"};
	public static string[] QuestSelectInfoCond = {"達成条件"};
	public static string[] QuestSelectInfoStart = {"挑戦する"};
	public static string[] QuestSelectOtherPlayer = {"近くで探索中のプレイヤー"};
	/// <summary>
	/// Label for how many cheers can still be sent; the count itself is formatted separately, for
	/// example with QuestSelectRestYellCount.
	/// </summary>
	public static string[] QuestSelectYellRestCount = {"エールを送れる数"};
	public static string[] QuestSelectReadyTitle = {"モンスター選択"};
	public static string[] QuestSelectReadyTotalStatus = {"トータルステータス"};
	public static string[] QuestSelectReadyFoodList = {"持っているエサ"};
	public static string[] QuestSelectReadyBonusInfo = {"ボーナス情報"};
	public static string[] QuestSelectReadyStart = {"出発する"};
	public static string[] QuestSelectNoFriend = {"フレンドがいません"};
	public static string[] QuestSelectNoMainMonster =
	{"メイン魔獣が設定されていないため\n冒険に出る事が出来ません"};
	public static string[] QuestSelectFriendError =
	{"他プレイヤーの魔獣情報が変更されたため、\n登録できませんでした。\nリストを再取得します。"};
	public static string[] QuestSelectSendYell = {"{0}さんに\nエールを送りました！"};
	public static string[] QuestSelectActPointBonus = {"探索力ボーナス"};
	public static string[] QuestSelectFriendRequest = {"{0}さんに\nフレンド申請をしました"};
	/// <summary>
	/// {0} is the remaining count: 3 gives "残り3回".
	/// </summary>
	public static string[] QuestSelectRestYellCount = { "残り{0}回" };
	public static string[] QuestSelectYell = {"エール"};
	/// <summary>
	/// Warns that a non-friend guest supporter's stats are reduced to match the total of the
	/// player's own party.
	/// </summary>
	public static string[] QuestSelectGuestSupporterWarn =
	{"フレンド以外のゲストサポーター魔獣の\nパラメータは、自パーティ魔獣の\n合計値に合わせて減衰します。"};
	/// <summary>
	/// {0} is the new level, shown inside literal square brackets: 12 gives "レベルが [12] になった！".
	/// </summary>
	public static string[] QuestLevelUpLevel = { "レベルが [{0}] になった！" };
	/// <summary>
	/// The level-up lines are padded with full-width spaces so every label is six characters wide.
	/// "最大ＨＰ" is four characters plus two pads, "攻撃力" is three plus three, "すばやさ" is four plus two,
	/// and "クリティカル" is six with none.
	/// </summary>
	public static string[] QuestLevelUpHP = { "　　最大ＨＰ [{0}] アップ！" };
	public static string[] QuestLevelUpAttack = { "　　　攻撃力 [{0}] アップ！" };
	public static string[] QuestLevelUpGuard = { "　　　防御力 [{0}] アップ！" };
	public static string[] QuestLevelUpSpeed = { "　　すばやさ [{0}] アップ！" };
	public static string[] QuestLevelUpCritical = { "クリティカル [{0}] アップ！" };
	public static string[] QuestLevelUpRecover = {"ＨＰが全回復した！"};
	/// <summary>
	/// Sub-monster version of the level message, with no brackets around {0} and no exclamation
	/// mark.
	/// </summary>
	public static string[] QuestLevelUpSubMonster = { "レベルが{0}になった" };
	public static string[] QuestFoodBtnGoodJob = {"グッジョブ!"};
	public static string[] QuestFoodBtnFood = {"エサをあげる"};
	public static string[] QuestFoodSelectTitle = {"モンスターになにを与えますか？"};
	public static string[] QuestFoodSelectDecide = {"これをあげる"};
	public static string[] QuestFoodSelectCancel = {"やめる"};
	/// <summary>
	/// The five feeding results run from worst to best: refused, eaten reluctantly, bond deepened,
	/// deepened a lot, deepened greatly. The number of exclamation marks grows with each step.
	/// </summary>
	public static string[] QuestFoodResultMinusMinus = {"エサを食べなかった。\nこのエサは苦手なようだ。"};
	public static string[] QuestFoodResultMinus = {"エサを食べているが\nこのエサはあまり好きじゃなさそうだ。"};
	public static string[] QuestFoodResultZero =
	{"おいしそうにエサを食べている。\n相棒との絆が「深まった」！"};
	public static string[] QuestFoodResultPlus =
	{"うれしそうにエサを食べている。\n相棒との絆が「たくさん深まった」！！"};
	public static string[] QuestFoodResultPlusPlus =
	{"夢中になってエサを食べている。\n相棒との絆が「超たくさん深まった」！！！"};
	public static string[] QuestFoodGoodJob = {"グッジョブをした。\n相棒は喜んでいる。"};
	/// <summary>
	/// {0} is the amount gained, placed after the half-width label "BuddyEXP".
	/// </summary>
	public static string[] QuestFoodUpBuddyExp = { "BuddyEXPが{0}上昇した！" };
	public static string[] QuestFoodUpBuddyExpMax = {"BuddyEXPが最大値に達した！"};
	/// <summary>
	/// {0} is the change and {1} the resulting cost: 2 and 15 give "コストが2増えて15になった！".
	/// CommonFoodCostDown below uses the same order for a decrease.
	/// </summary>
	public static string[] QuestFoodCostUp = { "コストが{0}増えて{1}になった！" };
	public static string[] QuestFoodCostDown = { "コストが{0}減って{1}になった！" };
	public static string[] QuestFoodCostLimit = {"コストが限界値に達した！"};
	/// <summary>
	/// Uses a full-width "％" after {0}, while QuestTrapReduce uses a half-width "%".
	/// </summary>
	public static string[] QuestFoodRecoverHp = { "相棒のHPが{0}％回復した！" };
	public static string[] QuestCompleteTitle1 = {"おめでとうございます！"};
	public static string[] QuestCompleteTitle2 = {"クエストをコンプリートしました！"};
	public static string[] QuestCompleteLabelCond = {"達成条件"};
	public static string[] QuestCompleteLabelReward = {"報酬"};
	public static string[] QuestCompleteBackHome = {"ホームに戻る"};
	/// <summary>
	/// {0} is the points earned, followed directly by "pt".
	/// </summary>
	public static string[] QuestCompleteGetPlayerPoint =
	{"プレイヤーポイント {0}ptを獲得しました。"};
	public static string[] QuestCompleteInfoRank =
	{"プレイヤーランクが [{0}] にランクアップ！"};
	public static string[] QuestCompleteInfoStamina =
	{"探索力 [{0}] アップ！\u3000\u3000【探索力】{1}"};
	public static string[] QuestCompleteInfoCost =
	{"コスト [{0}] アップ！\u3000\u3000【コスト】{1}"};
	/// <summary>
	/// Three half-width spaces after "倉庫" pad it toward the width of the other stat names in this
	/// group.
	/// </summary>
	public static string[] QuestCompleteInfoStorage =
	{"倉庫   [{0}] アップ！\u3000\u3000【倉庫数】{1}"};
	public static string[] QuestCompleteInfoFriend =
	{"フレンド数 [{0}] アップ！【フレンド数】{1}"};
	public static string[] QuestCompleteRecover = {"探索力、討伐力が全回復しました。"};
	/// <summary>
	/// {0} is the number of summon points gained.
	/// </summary>
	public static string[] QuestCompleteGetSummonPoint =
	{"サモンポイントを{0}獲得しました。"};
	public static string[] QuestComplete = {"クエストコンプリート"};
	public static string[] QuestCompleteLabelFriendReward =
	{"フレンドサポーター報酬"};
	public static string[] QuestCompleteFriendRewardMes_Check = {"プレゼントボックスを確認しよう♪"};
	public static string[] QuestCompleteFriendRewardMes_Send = {"フレンドにも同じ報酬がおくられました！"};
	/// <summary>
	/// {0} is the reward name and {1} the count, joined by " × " with half-width spaces.
	/// </summary>
	public static string[] QuestCompleteFriendRewardMes_Get = { "{0} × {1}ゲット" };
	/// <summary>
	/// {0} and {1} sit side by side with no separator, so a name and amount passed in render as one
	/// run of text.
	/// </summary>
	public static string[] QuestCompleteFriendRewardMes_GetPoint = { "{0}{1}をゲット" };
	public static string[] QuestCompleteFriendRewardMes_User = { "{0}さん" };
	public static string[] QuestInviteTitle =
	{"招待者決定"};
	public static string[] QuestInviteAccept =
	{"承認"};
	/// <summary>
	/// {0} is the depth, followed by the word for meters spelled out.
	/// </summary>
	public static string[] QuestDigInfo = {"{0}メートル掘った！"};
	public static string[] QuestDigNothing = {"…しかし何も見つからなかった…"};
	public static string[] QuestDigRestCount = { "{0}回" };
	/// <summary>
	/// A one-element array written across several lines; the single string says the battle data was
	/// damaged and the battle could not be resumed.
	/// </summary>
	public static string[] BattleLoadError =
	{
		"バトルデータが破損しているために\n再開ができませんでした。\nバトル中にアプリを終了するなどすると\nデータが破損することがあります。"
	};
	/// <summary>
	/// Four placeholders: {0} skill name, {1} level after "Lv.", and {2} and {3} as two counts
	/// inside parentheses with their own labels. "Bite" with 3, 1 and 2 gives "Bite Lv.3(獣1/装2)".
	/// </summary>
	public static string[] BattleSkillName = { "{0} Lv.{1}(獣{2}/装{3})" };
	public static string[] BattleItemEmpty = {"なし"};
	public static string[] BattleContinueInfo = {"復活の石を消費して\nコンティニューしますか？"};
	/// <summary>
	/// {0} is the stone count after "所持数/"; this one has a slot, unlike QuestRecoverItemNum.
	/// </summary>
	public static string[] BattleContinueItemNum = { "所持数/{0}" };
	public static string[] BattleContinue = {"コンティニュー"};
	public static string[] BattleGameOverHome = {"手に入れたアイテムをあきらめて\nホームに戻りますがよろしいですか？"};
	public static string[] BattleGameOverEvent = {"あきらめてバトルを終了しますか？"};
	public static string[] EventBattlePlayerNum = {"参加人数"};
	public static string[] EventBattleRestTryNum = {"討伐力"};
	public static string[] EventBattleSoroRanking = {"個人ランキング"};
	public static string[] EventBattleTeamRanking = {"チームランキング"};
	public static string[] EventBattleEntryNumUnit = {"人"};
	public static string[] EventBattleLabelFriend = {"フレンド"};
	public static string[] EventBattleLabelDamage = {"ダメージ"};
	public static string[] EventBattleLabelNum = {"回数"};
	public static string[] EventBattleUseHorn = {"角笛を使う"};
	public static string[] EventBattleUseItem = {"アイテム使用"};
	public static string[] EventBattleUseItemSelect = {"アイテム選択画面"};
	public static string[] EventBattleUseItemSelectMes = {"使うアイテムを選んでください"};
	/// <summary>
	/// The recovery amount "[1]" is fixed in the text, not a placeholder.
	/// </summary>
	public static string[] EventBattleItemDescPotPetit = { "討伐力を[1]回復します" };
	public static string[] EventBattleItemDescPot = {"討伐力を全回復します"};
	public static string[] EventBattleHelpMe = {"救援要請"};
	public static string[] EventBattleChangePlan = {"変更"};
	/// <summary>
	/// Four plans for the host, in one inner array at indices 0 to 3.
	/// </summary>
	public static string[][] EventBattleOwnerPlan = {
		new string[] { "がんがんアタックしよう",
		               "時間ぎりぎりにたたみかけよう", 
		               "みんなにおまかせ", 
		               "みんなが来るまで待とう"}
	};
	/// <summary>
	/// Five guest replies at indices 0 to 4; the last two are closing remarks rather than plans.
	/// </summary>
	public static string[][] EventBattleGuestPlan = {
		new string[] { "がんがん戦います！",
		               "終盤にまた来ます", 
		               "最後まで不在です", 
		               "やったね！",
		               "お疲れさま"}
	};
	/// <summary>
	/// Three request choices: ask friends at 0, request automatically at 1, cancel at 2.
	/// </summary>
	public static string[][] EventBattleGuestType = {
		new string[] { "フレンドに要請",
		               "自動で要請",
		               "キャンセル"}
	};
	public static string[] EventBattleOwnerPlanLabel = {"作戦を選択してください"};
	public static string[] EventBattleHaveNoItem = {"もっていません"};
	public static string[] EventBattleResumeCheck = {"中断データを確認しています。"};
	public static string[] EventBattleDataError = {"有効な巨獣討伐データが存在しません。\nイベントは終了している可能性があります。"};
	public static string[] EventBattleViewReward = {"イベント達成報酬を確認"};
	public static string[] EventBattleViewRanking = {"ランキングを見る"};
	public static string[] EventBattleLabelTryNum = {"出撃回数"};
	public static string[] EventBattleLabelBattleNow = {"バトル中"};
	public static string[] EventBattleOfferBattleRetry = {"消費討伐力0で再出撃！"};
	/// <summary>
	/// Offers a free retry after a battle was interrupted, without spending battle power.
	/// </summary>
	public static string[] EventBattleOfferCanRetryMes =
	{"戦闘中に中断された緊急討伐があります、\n討伐力を使用せずに再出撃が可能です。"};
	public static string[] EventBattleLabelKill = {"総撃破数"};
	public static string[] EventBattleLabelDamageNum = {"総ダメージ数"};
	public static string[] EventBattleLabelCount = {"総出撃数"};
	public static string[] EventBattleLabelRank = {"ランキング"};
	public static string[] EventBattleLabelTotalRank = { "トータル" };
	public static string[] EventBattleLabelSpotRank = { "スポット" };
	public static string[] EventBattleLabelTeamMemRank = { "チーム内順位" };
	public static string[] EventBattleHelpList = {"巨獣討伐リスト"};
	public static string[] EventBattleHelpLabel = {"救援要請by"};
	public static string[] EventBattleStateFight = {"戦闘中"};
	public static string[] EventBattleStateWin = {"討伐成功"};
	public static string[] EventBattleStateLose = {"討伐失敗"};
	public static string[] EventBattleYourRank = {"あなたの順位"};
	/// <summary>
	/// Same word order as HomeEventRanking: {0} total players, {1} rank. The team version below
	/// takes team total, then team rank.
	/// </summary>
	public static string[] EventBattleRanking = {"{0}人中{1}位"};
	public static string[] EventBattleTeamRankingView = {"{0}チーム中{1}位"};
	public static string[] EventBattleOutOfRank = {"圏外"};
	public static string[] EventBattleMonsterNum = {"体"};
	public static string[] EventBattleRewardListTitle = {"達成報酬"};
	public static string[] EventBattleInfo = {"巨獣討伐情報"};
	public static string[] EventBattlePlayerList = {"プレイヤーリスト"};
	public static string[] EventBattleSelectItem = {"使用するアイテムを選んでください。"};
	/// <summary>
	/// Six host plans in their own array. The first four are near copies of EventBattleOwnerPlan
	/// with slightly different wording. Editing one array leaves the other unchanged.
	/// </summary>
	public static string[][] EventBattlePlan = {new string[]{"がんがんアタックしよう",
	                                                        "時間ギリギリにたたみかけよう",
	                                                        "みんなにおまかせ",
	                                                        "みんな来るまで待とう",
	                                                        "エンゴありがとう",
	                                                        "次は勝とう"}};
	/// <summary>
	/// {0} is the boss name, then a half-width space and "降臨！".
	/// </summary>
	public static string[] EventBattleAppear = {"{0} 降臨！"};
	/// <summary>
	/// {0} is the battle-power cost, in square brackets.
	/// </summary>
	public static string[] EventBattleCost = { "討伐力消費量：[{0}]" };
	public static string[] EventBattleDisappear = {"{0}は彼方に消えていった…"};
	public static string[] EventBattleStart = {"通常討伐"};
	public static string[] EventBattleStartFullPower = {"全力討伐"};
	public static string[] EventBattleRecover = {"討伐力を回復する"};
	public static string[] EventBattleBattlePointMax = {"討伐力MAX"};
	public static string[] EventBattleAlredyUse = {"使用済み"};
	public static string[] EventBattleRetry = {"再出撃する"};
	public static string[] EventBattleSortieListEmpty = {"該当者なし"};
	public static string[] EventBattleSortieHelpMe = {"救援要請を送信しました。"};
	/// <summary>
	/// {0} is the requester's name and {1} the time limit, ending with "まで！".
	/// </summary>
	public static string[] EventBattlePush = { "{0}さんから救援要請です！{1}まで！" };
	/// <summary>
	/// The increase of 10 is fixed in the text. UseHoneWindowTitle and EventBattleAskHelp repeat
	/// the same figure.
	/// </summary>
	public static string[] EventBattleSortieMemberPlus = {"要請人数の最大値が10人増加しました。"};
	public static string[] EventBattleSortieRecover = {"討伐力を全回復しました。"};
	public static string[] EventBattleSortieRecoverPoint = { "討伐力を{0}回復しました。" };
	/// <summary>
	/// {0} is the power spent and {1} the damage multiplier, each in brackets: 3 and 2 read as
	/// spending [3] for [2]× damage.
	/// </summary>
	public static string[] EventBattleSortieCheckFullPowerBattle =
	{"討伐力を[{0}]消費して、\n与えるダメージが[{1}]倍になる\n全力討伐を行います。よろしいですか？"};
	public static string[] EventBattleSortieDestroyCheck =
	{"クエスト中断データを破棄しない限り、\nメンバーの変更は行えません。\nクエスト中断データを破棄しますか？"};
	public static string[] EventBattleSortieDestroy = {"破棄する"};
	public static string[] EventBattleSortieNoDestroy = {"破棄しない"};
	public static string[] EventBattleSortieErrorUnknown = {"未知のエラー"};
	public static string[] EventBattleSortieErrorNoMonster = {"モンスターを配置してください"};
	public static string[] EventBattleSortieErrorNoMainMonster = {"メインモンスターを設定してください。"};
	public static string[] EventBattleSortieErrorUnderqualified = {"参加権限がありません"};
	public static string[] EventBattleSortieErrorNoBattlePoint = {"討伐力が足りません"};
	public static string[] EventBattleSortieErrorNoBattle = {"バトルは終了しています"};
	/// <summary>
	/// Two warnings with matching layout. The first is for slots that cannot be filled because of
	/// cost, the second for lack of monsters.
	/// </summary>
	public static string[] EventBattlePartyErrorCostOver =
	{"★注意★\nコスト不足により、魔獣をセットできない\nレイドアシスト枠があります。"};
	public static string[] EventBattlePartyErrorVacantMonster =
	{"★注意★\n魔獣不足により、魔獣をセットできない\nレイドアシスト枠があります。"};
	public static string[] EventBattlePartyAssistMonster = { "レイドアシスト魔獣" };
	/// <summary>
	/// {0} is a monster name after "IN→". The plural form below appends " 等" (and others). "-----"
	/// fills the slot when nothing changes.
	/// </summary>
	public static string[] EventBattlePartyIn = { "IN→{0}" };
	public static string[] EventBattlePartyOut = { "OUT→{0}" };
	public static string[] EventBattlePartyIns = { "IN→{0} 等" };
	public static string[] EventBattlePartyOuts = { "OUT→{0} 等" };
	public static string[] EventBattlePartyNone = { "-----" };
	public static string[] EventTansaku_EndError = { "イベントは終了している可能性があります。\nホーム画面に戻ります。" };
	public static string[] RankingOut = { "ランキング圏外" };
	public static string[] RankingYet = { "未達成" };
	public static string[] RankingGet = { "受取る" };
	public static string[] RankingGetDone = { "受取り済み" };
	/// <summary>
	/// Four placeholders: {0}{1}{2} are joined with no separators to form the award name, and {3}
	/// goes on its own line between breaks.
	/// </summary>
	public static string[] RankingAwardGet = { "{0}{1}{2}達成報酬の\n{3}\nがプレゼントボックスに贈られました。" };
	public static string[] RankingAwardGetNG = { "達成条件を満たしていません。" };
	public static string[] RankingAwardGetDone = { "受取り済みです。" };
	public static string[] ShopTitle = { "ショップ" };
	public static string[] ShopTokushouhou = { "特商法の表示" };
	public static string[] ShopCategoryRegular = {"レギュラーアイテム"};
	public static string[] ShopCategorySpecial = {"スペシャルアイテム"};
	public static string[] ShopCraftInfoTitle = {"開発中"};
	public static string[] ShopCraftInfoSkill = {"スキル{0}"};
	public static string[] ShopCraftInfoConversionRate = {"素材変換率"};
	public static string[] ShopCraftInfoInitialCost = {"初期費用"};
	public static string[] ShopCraftInfoAddMaterial = {"素材を投入"};
	public static string[] ShopCraftInfoDiscontinue = {"開発中止"};
	public static string[] ShopCraftInfoViewKitList = {"開発可能なキットのリストを見る"};
	public static string[] ShopCraftInfoTime = {"完成までの時間"};
	public static string[] ShopCraftNoEquip = {"装備なし"};
	public static string[] ShopCraftNoSkill = {"なし"};
	public static string[] ShopCraftNoSplMaterial = {"なし"};
	public static string[] ShopCraftCannotEquip = {"装備不可"};
	public static string[] ShopCraftEquipNow = {"装備中"};
	public static string[] ShopCraftEquipRemove = {"外す"};
	public static string[] ShopCraftEquipButton = {"装備"};
	/// <summary>
	/// {0} is the event end, placed between line breaks, after which the item is removed
	/// automatically, per the text.
	/// </summary>
	public static string[] ShopItemEventItemInfo =
	{"鬼神の角笛はイベント期間限定アイテムです。\n{0}の\nイベント終了時に自動的に削除されます。"};
	/// <summary>
	/// Count label with dashes in place of a number; ShopItemHaveNum below has a {0} slot instead.
	/// </summary>
	public static string[] ShopItemHaveNumInf = {"所持数--"};
	public static string[] ShopItemHaveNum = { "所持数{0}" };
	public static string[] ShopItemExpandStorage = {"倉庫スロットを拡張しました"};
	public static string[] ShopItemExpandFriend = {"フレンドスロットを拡張しました"};
	public static string[] ShopItemExpandDig = {"掘り力上限を拡張しました"};
	public static string[] ShopItemBuyConfirm = {"購入しました。"};
	/// <summary>
	/// {0} is the slot count: 5 gives "5スロット".
	/// </summary>
	public static string[] ShopItemSlot = { "{0}スロット" };
	public static string[] ShopItemCannotExpand = {"これ以上は拡張できません。"};
	public static string[] ShopItemErrorExpand = {"これ以上拡張できません。"};
	public static string[] ShopItemErrorHave = {"これ以上持つことができません。"};
	public static string[] ShopItemErrorNumOver = {"購入後の所持数が\n所持限界数を超えるため購入できません。"};
	/// <summary>
	/// Set-purchase version of ShopItemErrorNumOver; blocks the purchase if any item in the starter
	/// kit would exceed its limit.
	/// </summary>
	public static string[] ShopItemErrorNumOverSet =
	{"スターターキットの中に\n購入後の所持数が所持限界数を超える\nアイテムがあるため購入できません。"};
	public static string[] ShopCraftAssigned = {"使用中"};
	public static string[] ShopCraftAdd = {"素材を投入"};
	public static string[] ShopCraftProceed = {"製作開始"};
	public static string[] ShopCraftSelectEquip = {"表示する装備を選択してください。"};
	public static string[] ShopCraftPartHead = {"頭"};
	public static string[] ShopCraftPartArm = {"腕"};
	public static string[] ShopCraftPartLeg = {"足"};
	public static string[] ShopCraftPartShoulder = {"肩"};
	public static string[] ShopCraftPartChest = {"胸"};
	public static string[] ShopCraftEquipData = { "装備品データ" };
	public static string[] ShopCraftStartProject = {"開発開始"};
	public static string[] ShopCraftCommentInit =
	{"作成中のキットはないようじゃのう。\nまずは開発するキットを選ぶのじゃ。"};
	/// <summary>
	/// {0} is the kit name; the message says the finished kit was placed in storage.
	/// </summary>
	public static string[] ShopCraftComplete = {"{0}が完成したぞい。\n完成したキットは倉庫に入れておいたぞい。"};
	public static string[] ShopCraftTitle = {"ドワーフの工房"};
	public static string[] ShopCraftCancel = {"開発中断"};
	public static string[] ShopCraftCancelInfo = {"開発を中断します。\n 費やしたジュエリと素材は戻ってきません。"};
	public static string[] ShopCraftKeyMaterial = {"キー素材"};
	/// <summary>
	/// Three slots, each on its own line: {0} kit name, {1} initial cost after "初期費用:", {2} key
	/// material after "キー素材:".
	/// </summary>
	public static string[] ShopCraftStartProjectInfo = { "{0}の開発を開始します。\n初期費用:{1}\nキー素材:{2}" };
	public static string[] ShopCraftMaterialNum = { "{0}個所持" };
	public static string[] ShopCraftErrorMoney = { "ジュエリ不足です。" };
	public static string[] ShopCraftErrorItem = { "キー素材が足りません。" };
	public static string[] ShopCraftErrorCond = {"製作前提条件を満たしていません。"};
	public static string[] ShopCraftErrorNoValid = {"すでに制作中のアイテムが存在します。"};
	public static string[] ShopCraftMessageContinue = {"ふう、まあこんなもんじゃろう。"};
	public static string[] ShopCraftMessageContinueNear =
	{"もう少しで、ベースが完成しそうじゃぞ。\n頑張って素材を集めてくるのじゃ！"};
	public static string[] ShopCraftMessageComplete0 = {"うむ！\u3000よし！\n『{0}』の\nベースが完成したぞい！"};
	/// <summary>
	/// {0} is the remaining time until completion, inside 【】 brackets.
	/// </summary>
	public static string[] ShopCraftMessageComplete1 =
	{"これから本格的にしあげるとするぞい！\n完成まで【{0}】\nかかるからそれまで待つのじゃ！"};
	public static string[] ShopCraftMessageError =
	{"素材投入エラー。\n投入を中止して、データを更新します。"};
	public static string[] ShopCraftForceComplete = { "キット開発即完了\u3000{0}" };
	public static string[] ShopCraftForceCompleteInfo = { "よろしいですか？" };
	public static string[] ShopCraftNoCraftToComplete =
	{"開発中の装備はありません。"};
	public static string[] SummonTitle = {"いにしえの魔導師"};
	public static string[] SummonTicketTitle = {"チケットを集めて\n魔獣をゲットしよう！"};
	public static string[] SummonTicketButtonText1 = {"チケットサモン"};
	public static string[] SummonTicketButtonText2 = {"を選ぶ"};
	/// <summary>
	/// Each cost confirmation takes the amount as {0}, followed directly by the unit: SP, BC, or
	/// the coin name spelled out.
	/// </summary>
	public static string[] SummonUseSP = { "{0}SPを消費します、よろしいですか？" };
	public static string[] SummonUseBC = { "{0}BCを消費します、よろしいですか？" };
	public static string[] SummonUseMC = { "{0}モバコインを消費します、よろしいですか？" };
	/// <summary>
	/// {0} is the number of summons and {1} the coins spent, followed by a bonus section and a
	/// closing question. SummonSetUseMC repeats the text with the coin name spelled out.
	/// </summary>
	public static string[] SummonSetUseBC =
	{"{0}回のＳＰサモンを一度に行います。\n{1}BCを消費します。\n\n■セットサモン特典■\nＳＰサモン１回分がお得です。\n必ず１体の魔獣がＲ（レア）以上保障となります。\n\nセットサモンを行いますか？"};
	public static string[] SummonSetUseMC =
	{"{0}回のＳＰサモンを一度に行います。\n{1}モバコインを消費します。\n\n■セットサモン特典■\nＳＰサモン１回分がお得です。\n必ず１体の魔獣がＲ（レア）以上保障となります。\n\nセットサモンを行いますか？\n"};
	/// <summary>
	/// {0} is the ticket name and {1} the count: "X" and 2 give "Xを2枚消費します。".
	/// </summary>
	public static string[] SummonUseTicket = { "{0}を{1}枚消費します。\nよろしいですか？" };
	public static string[] SummonTicketNum = { "所持数 {0}枚" };
	public static string[] SummonTicketNumUnknown = {"不明"};
	public static string[] SummonResultOnceAgain = {"もう一度引く"};
	public static string[] SummonResultUse = {"使う"};
	public static string[] SummonResultMonsterInfo = {"魔獣詳細"};
	public static string[] SummonResultReturnList = {"結果リストに戻る"};
	public static string[] SummonResultSell = {"売る"};
	public static string[] SummonResultBack = {"戻る"};
	public static string[] SummonResultUseError =
	{"探索中のデータが存在するため、\nスキルブックは使用できません。"};
	public static string[] SummonResultSellCheck = {"売却します、よろしいですか？"};
	public static string[] SummonResultShortage =
	{"ポイントまたはチケットが不足しています。"};
	public static string[] SummonSellDone = { "{0}を売却しました。" };
	public static string[] SummonError = {"サモンエラー、データが古い可能性があります。\n画面を更新します。"};
	public static string[] SummonInfo = {"サモン情報"};
	/// <summary>
	/// {0} and {1} sit side by side before "枚", so a ticket name and count print with no space
	/// between them.
	/// </summary>
	public static string[] SummonNeedTicketNum = { "{0}{1}枚" };
	/// <summary>
	/// {0} is the item count the player must get down to, followed by "以下" (or fewer).
	/// </summary>
	public static string[] SummonStorageOver =
	{"倉庫の上限数を大幅にオーバーしているため、\nサモンが行えません。\n持ち物数を{0}以下にしてください。"};
	/// <summary>
	/// Two multipliers: {0} after the attack label and {1} after the search label, joined by a
	/// slash.
	/// </summary>
	public static string[] EquipSkillFormat = { "攻×{0}/探×{1}" };
	public static string[] EquipNoEquip = {"装備なし"};
	public static string[] EquipTitle = {"装備/ステータス"};
	public static string[] EquipCheckKit =
	{"キットを装備しますがよろしいですか？\n装備するとはずせません。\n以前装備していたキットはなくなります。"};
	public static string[] EquipCheckResume =
	{"探索中のデータが存在するため、\n探索パーティーで使用中のモンスターは\n装備を変更できません。"};
	public static string[] EquipViewAllSkill = {"スキルを全て見る"};
	public static string[] EquipSkillList = {"スキル一覧リスト"};
	public static string[] EquipMaxLV = {"最大Lv."};
	public static string[] EquipSortNew = {"獲得順"};
	public static string[] EquipSortABC = {"50音順"};
	public static string[] EquipSortAtk = {"攻撃力"};
	public static string[] EquipSortGrd = {"防御力"};
	public static string[] EquipAllRemoveBtn = {"全ての装備品を外す"};
	public static string[] EquipAllRemoveMes = {"全ての装備品を外します\nよろしいですか？"};
	public static string[] LoginBonusNormalLabel = {"ログイン特典"};
	public static string[] LoginBonusNormalTotalLabel = {"通算ログイン日数"};
	public static string[] LoginBonusNormalContLabel = {"連続ログインチャレンジ"};
	public static string[] LoginBonusNormalBonusLabel = {"ログインボーナス"};
	public static string[] LoginBonusDays = {"日"};
	/// <summary>
	/// An opening parenthesis with "remaining" and no closing parenthesis. LoginBonusContRestAfter
	/// holds the closing "日)", so the two only balance when a number sits between them.
	/// </summary>
	public static string[] LoginBonusContRestBefore = {"(残り"};
	public static string[] LoginBonusContRestAfter = {"日)"};
	public static string[] LoginBonusContLabel = {"連続ログインチャレンジ達成"};
	public static string[] LoginBonusContDayInfo = {"日間連続ログインチャレンジ達成！"};
	public static string[] LoginBonusSumLabel = {"通算ログイン特典"};
	/// <summary>
	/// Prefix for a cumulative-days line; its suffix is in LoginBonusSumAfter. The suffix begins
	/// with a full-width space after "日間".
	/// </summary>
	public static string[] LoginBonusSumBefore = {"通算"};
	public static string[] LoginBonusSumAfter = { "日間　ログイン記念" };
	/// <summary>
	/// {0} is the number of consecutive days needed and {1} the reward name in 「」 quotes.
	/// </summary>
	public static string[] LoginInfo =
	{"毎日ログインして、豪華特典をゲットしよう！\n{0}日間連続してログインをすると\n「{1}」が獲得できます！"};
	/// <summary>
	/// Consecutive and cumulative notices share the same last two lines and differ only in the
	/// label before "ログイン".
	/// </summary>
	public static string[] LoginInfoCont =
	{"{0}日連続ログインを達成しました！\n以下の特典がプレゼントボックスに送られました！\nプレゼントボックスより、受取りましょう！"};
	public static string[] LoginInfoSum =
	{"{0}日通算ログインを達成しました！\n以下の特典がプレゼントボックスに送られました！\nプレゼントボックスより、受取りましょう！"};
	public static string[] StorageSelectAll = {"全て選択"};
	public static string[] StorageDeselectAll = {"選択解除"};
	public static string[] StorageSellAll = {"一括売却する"};
	public static string[] StorageAllSelectSell = {"選択したアイテムを一括売却します。"};
	/// <summary>
	/// {0} and {1} each take a full line before the closing question. Their content is left
	/// entirely to the caller.
	/// </summary>
	public static string[] StorageSellInfo = { "{0}\n{1}\nになりますが、よろしいですか？" };
	public static string[] StorageErrorCapacity = {"空きがないため\nホームにおけませんでした。"};
	public static string[] StorageMonsterRemove = { "{0}を\nホームからはずしました。" };
	public static string[] StorageMonsterAssign = { "{0}を\nホームにおきました。" };
	public static string[] StorageCannotUseSkillBook =
	{"探索中のデータが存在するため、\nスキルブックは使用できません。"};
	public static string[] StorageUseSkillBookGuide = {"スキルブックを使う魔獣を選択して下さい"};
	public static string[] OptionTitle = {"設定"};
	public static string[] OptionTitleSound = {"- サウンド"};
	public static string[] OptionButtonSound = {"サウンド設定"};
	public static string[] OptionButtonHelp = {"ヘルプ"};
	public static string[] OptionButtonLogout = {"ログアウト"};
	public static string[] OptionButtonCustomer = {"お問い合わせ"};
	public static string[] OptionButtonRanking = {"過去のランキングを見る"};
	public static string[] OptionSoundButtonDefault = {"デフォルトに戻す"};
	public static string[] OptionSoundButtonDone = {"設定を終了"};
	public static string[] OptionHelpDefaultText = {"メニューを選択してください。"};
	public static string[] OptionPopupLogout = {"ログアウトしますか？"};
	public static string[] HomeFriendRequest = {"フレンド\n申請"};
	public static string[] HomeFriendReview = {"フレンド\n申請中"};
	public static string[] HomeFriendCancel = {"フレンド\n解除"};
	public static string[] OtherHomeHappyBellPer = {"１回"};
	public static string[] OtherHomeOwnMoney = {"所持数"};
	public static string[] OtherHomeHappyBellBtnText = {"ハッピーベルとは"};
	/// <summary>
	/// The 100J price and the 100J payout are typed into the text. A change to either amount means
	/// editing the string by hand.
	/// </summary>
	public static string[] OtherHomeHappyBellInfo =
	{"ハッピーベルとは\n１回100Jで鳴らすことができる幸せの鐘です。\n鳴らすとそのホームの人は100Jもらえます。"};
	public static string[] OtherHomeFriendRequest = { "{0}さんにフレンド申請を行いました！\nフレンド承認してくれるのを期待して待ちましょう！" };
	public static string[] OtherHomeFriendList = {"フレンドリスト"};
	public static string[] OtherHomeFriendRemove = {"フレンド解除します。よろしいですか？"};
	/// <summary>
	/// One inner array with the dialog title at index 0 and the body at index 1.
	/// ReviewPageDialogGooglePlay below has the same layout and differs only in the store named in
	/// the body.
	/// </summary>
	public static string[][] ReviewPageDialog = {
		new string[]{"バディモンをレビューしよう！", "バディモンスターを楽しく遊んで\n頂けてますでしょうか？\nApp Storeでこのアプリの評価を\nお願い致します。\n\n評価頂いたお客様に「ブロンズチケット」を１枚プレゼント致します！"}
	};
	public static string[][] ReviewPageDialogGooglePlay = {
		new string[]{"バディモンをレビューしよう！", "バディモンスターを楽しく遊んで\n頂けてますでしょうか？\nGoogle Playでこのアプリの評価を\nお願い致します。\n\n評価頂いたお客様に「ブロンズチケット」を１枚プレゼント致します！"}
	};
	/// <summary>
	/// Button label at index 0 and message at index 1 for the data update prompt.
	/// </summary>
	public static string[][] ParamDataUpdate = {
		new string[]{"更新","データの更新を行います"}
	};
	public static string[] NetworkDisconnection = {"ネットワークに接続できません"};
	public static string[] NetworkTimeout = {"タイムアウトしました"};
	public static string[] NetworkTimeoutRetry = {"タイムアウトしました\nリトライします"};
	public static string[] NetworkErrorRetry = {"通信に失敗しました\nリトライします"};
	public static string[] NetworkEnvConfirm = {"通信環境をご確認ください"};
	/// <summary>
	/// {0} is the start time and {1} the end time, each on its own line after a label and a blank
	/// line.
	/// </summary>
	public static string[] NetworkMaintenance = { "ただいまメンテナンス中です\n\n開始時刻\n{0}\n\n終了時刻\n{1}" };
	public static string[] NetworkVersion = {"新しいバージョンのアプリを\nダウンロードしてください"};
	public static string[] NetworkLoginData = {"ログイン情報に\n不整合が発生しました"};
	/// <summary>
	/// The login confirmations cover no local data found, linking local data to the account,
	/// creating new data, and a final warning that local data will be erased.
	/// </summary>
	public static string[] NoLoginConfirmMsg = {"この端末でのプレイデータが見つかりません。\n新規にプレイデータを作成しますか？"};
	public static string[] LoginIDConnectConfirmMsg =
	{"この端末でプレイしていたデータをモバゲーのアカウントに引き継ぎますか？"};
	public static string[] LoginNewDataConfirmMsg = {"新規にプレイデータを作成しますか？"};
	public static string[] LoginNewDataConfirmFinalMsg =
	{"この端末でプレイしていたデータは消去されます。\nよろしいですか？"};
	public static string[] LoginIDConnectError = {"プレイデータの引き継ぎができませんでした。"};
	public static string[] TitleTop_Btn_LiteService = { "ライトサービス会員規約" };
	public static string[] TitleTop_Btn_Agreement = {"同意規約"};
	public static string[] TitleTop_Btn_Start = {"ゲームを始める"};
	public static string[] TitleTop_Btn_DeviceChange = {"機種変更された方"};
	public static string[] TitleTop_Agree_text = {"ライトサービス会員規約(必読)と同意事項(必読)に同意して"};
	/// <summary>
	/// Three lines explaining that players who change devices or reinstall keep their data by
	/// logging in.
	/// </summary>
	public static string[] TitleTop_DeviceChangeText =
	{"すでにMobageにログインしてプレイされていた方で\n機種変更・再インストールをされた方は\nログインすることでプレイデータは継続されます"};
	/// <summary>
	/// Two buttons in one inner array: log in at index 0 and go back at index 1.
	/// </summary>
	public static string[][] TitleTop_DeviceChange_Btn = {
		new string[]{
			"ログイン", "もどる"
		}
	};
	public static string[] ABTestItemIncentiveTitle = {"アイテムボーナス"};
	/// <summary>
	/// {0} is the bonus item name inside 「」 quotes, followed by a note limiting the offer to
	/// accounts that have not played yet.
	/// </summary>
	public static string[] ABTestItemIncentiveMsg =
	{"いまログインすると「{0}」を一枚差し上げます\n\n※バディモンスターをプレイしていないMobageアカウントへのログインに限ります"};
	public static string[] ABTestLoginFunctionMsg = {"この機能はログインしたあとに利用できるようになります"};
	public static string[] TitleTop_LoginConfirm = {"Mobageへログインしますか？"};
	public static string[] QuestMonsterLevel = {"Lv."};
	public static string[] SummonButton_MonsterList = {"SPサモン取得可能魔獣"};
	public static string[] OptionSound_Master = {"MASTER"};
	public static string[] OptionSound_BGM = {"BGM"};
	public static string[] OptionSound_SE = {"SE"};
	public static string[] QuestSelectYellRestArrow = {"→"};
	public static string[] ShopCraftInfoAddMaterialMessage = {"投入する素材を選択してください。"};
	public static string[] ShopCraftInfoAddMaterialCost = {"費用"};
	public static string[] ShopCraftInfoButton_InstantComp = { "即時完了する" };
	public static string[] SummonContinueSP_BtnLook = {"見る"};
	public static string[] SummonContinueSP_BtnRetry = {"もう一度行う"};
	public static string[] SummonContinueSP_R = {"R以上保証"};
	public static string[] InviteAppError = {"{0}が、\nインストールされていないため、\n招待できません。"};
	public static string[] QuestFoodHaveNoItem = {"エサがありません"};
	public static string[] QuestSelectFriend_CoolTimeMes01 = {"クールタイム中"};
	public static string[] QuestSelectFriend_CoolTimeMes02 = {"しばらく使えません"};
	public static string[] MonsterSelect_GuideMes = {"枠内をタップしてモンスターを選択してください"};
	public static string[] QuestSelectYellOK = {"エール済"};
	public static string[] QuestGetYell_Caution = { "クエストをクリアしないと持ち帰れません。" } ;
	public static string[] CommonSplSummonPoint = { "召唤符" };
	public static string[] SummonBelowSplSummonPoint = {"召喚符が足りない為、行うことができません。"};
	public static string[] SummonToShop = {"ショップへ"};
	public static string[] OptionButtonFAQs = {"よくある質問"};
	public static string[] OptionButtonSetting = {"表示設定"};
	public static string[] OptionSettingResident = {"パーティモデルの常駐"};
	public static string[] OptionSettingResidentMsg =
	{"パーティーモンスターのモデルをメモリーに\n常駐し読み込みを高速化します。\n※システムが不安定になる場合があります。"};
	public static string[] OptionSettingDispEquip = {"装備モデルの表示"};
	/// <summary>
	/// Ends with "現在の設定：" (current setting:) and no placeholder, so the on/off value must be
	/// appended after the text.
	/// </summary>
	public static string[] OptionSettingDispEquipMsg =
	{"モンスターの装備モデルの、\n表示・非表示を切り替えます。\n現在の設定："};
	/// <summary>
	/// {0} is the item name inside 「」 quotes.
	/// </summary>
	public static string[] StorageUseConfirmItem = { "「{0}」を使用します\nよろしいですか？" };
	public static string[] TutorialMentorComp_Complete = {"コンプリート！"};
	public static string[] MentorWindow_Name_Mentor = {"養成所教官"};
	public static string[] MentorWindow_Name_Dwarf = {"ドワーフおじさん"};
	public static string[] MentorWindow_Name_Summon = {"いにしえの魔導師"};
	public static string[] ReturnToHome = {"ホームへ戻る"};
	public static string[] TutorialMentorComp_Title = {"養成所講習"};
	public static string[] QuestSelect_FriendRequest = {"フレンド申請"};
	public static string[] QuestSelect_FriendReview = {"申請中"};
	public static string[] EventBattleParty = {"巨獣戦パーティー"};
	public static string[] EventBattlePartyID = { "パーティー{0}" };
	/// <summary>
	/// {0} is the amount over the cost limit.
	/// </summary>
	public static string[] EventBattlePartyCostOverError = { "コストが{0}オーバーしています。\n巨獣戦パーティを再編集してください。" };
	public static string[] EventBattleNowPlan = {"現在の作戦"};
	public static string[] EventBattleLabelEvent = {"巨獣戦"};
	public static string[] HomeOldEventAward = {"報酬受取り期間"};
	public static string[] HomeOldEventLavel = {"前のイベント"};
	public static string[] PagePrevEx = {"前のページ"};
	public static string[] PageNextEx = {"次のページ"};
	public static string[] LoginBonusSheetTitle = {"ログイン特典シート"};
	public static string[] LoginBonusDaysCount = {"日目"};
	public static string[] LoginBonusNormalTotalLabel_02 = {"ログイン日数通算"};
	public static string[] LoginBonusNextBonusLabel ={"次回以降ログインボーナス"};
	public static string[] LoginBonusNextBigBonusLabel ={"目玉ボーナス"};
	public static string[] LoginBonusNextNormalBonusLabel ={"次回ボーナス"};
	public static string[] LoginBonusCheckNextBonus = {"次回特典確認"};
	public static string[] CompleteAnim_Touch = {"Touch>>"};
	public static string[] LoginSheet = {"ログインシート"};
	public static string[] HomeButtonOfficialCircle1 = {"公式"};
	public static string[] HomeButtonOfficialCircle2 = {"サークル"};
	public static string[] HomeButtonLoginBonus1 = {"ログイン"};
	public static string[] HomeButtonLoginBonus2 = {"特典シート"};
	public static string[] LoginBonusSheetTitle_Next = {"次回の特典シート"};
	public static string[] OfficialCircleDialog = {"ブラウザで公式サークルページをひらきます"};
	public static string[] UseItemBtn = {"{0}を使用"};
	/// <summary>
	/// The increase of 10 here matches the fixed figure in EventBattleSortieMemberPlus.
	/// </summary>
	public static string[] UseHoneWindowTitle = {"角笛の使用で要請人数を10人増やせます。"};
	public static string[] UsePotWindowTitle = {"バトルエリクサーの使用で討伐力を全回復できます。"};
	public static string[] HomeButtonContinue = {"探索中"};
	/// <summary>
	/// {0} is the number of presents to receive at once.
	/// </summary>
	public static string[] PresentReceiveAllConfirm = { "{0}件のプレゼントを\nすべて受け取りますか？" };
	public static string[] PresentReceiveAllButton = {"一括で手に入れる"};
	public static string[] AnniversaryLoginBonusTitle = {"１周年ログインキャンペーン"};
	public static string[] AnniversaryLoginBonusMessage =
	{"上記をプレゼントBOXにお贈りしました。\n引き続き「バディモンスター」をお楽しみください！"};
	public static string[] HappyBellHead = {"ハッピーベル履歴"};
	public static string[] CraftMaterialSelectInformation = {"【警告】\nすでに必要な素材が選択されています"};
	public static string[] CraftAddCheckEts = {"…他"};
	public static string[] ShopCraftInfoAddMaterialCostMessage = {"素材投入後のジュエリ"};
	public static string[] ShopCraftSelectAll = {"全て選択"};
	public static string[] ShopCraftDeselect = {"選択解除"};
	public static string[] ShopCraftAddCheckMidashi = {"【警告】"};
	public static string[] ShopCraftAddCheckMessage =
	{"投入する素材の中に、以下の\nレアリティが[R]以上の魔獣が含まれています。\n本当に投入してもよろしいですか？"};
	public static string[] ShopCraftAddCheckMore = {"\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000…他"};
	public static string[] LoadingIcon = {"LOADING"};
	public static string[] ShopCraftCheckHomeStorage = {"倉庫を確認する"};
	public static string[] HomeCraftCompleteMidashi = {"キット開発完了"};
	public static string[] HomeCraftComplete = {"完成！"};
	public static string[] ShopSummonTicketUnit = {"枚"};
	public static string[] ShopCraftViewKit = {"開発中キットを見に行く"};
	public static string[] EventBattleTeam = {"自動設定"};
	public static string[] HomeButtonFusion = {"魔獣合成"};
	public static string[] FusionTitle = {"魔獣合成"};
	public static string[] FusionTopMenuMessage = {"合成タイプを選択してください"};
	public static string[] FusionTopMenu1 = {"魔獣合成"};
	public static string[] FusionTopMenu2 = {"限界突破"};
	public static string[] FusionTopMenu4 = {"HOMEに戻る"};
	public static string[] FusionMadoushiName = {"合成魔導師"};
	public static string[] FusionMSG1 = {"最大レベルに達しました"};
	public static string[] FusionMadoushiMF1 = {"合成元の魔獣を選択するんッだ！\n魔獣を合成すれば魔獣にExpを\n与える事が出来るッぞ！"};
	public static string[] FusionMFCost = {"費用"};
	public static string[] FusionNotJ = {"ジュエリが不足しています！"};
	/// <summary>
	/// {0} is the number of limit breaks: 2 gives "限界突破2回".
	/// </summary>
	public static string[] FusionLBCount = { "限界突破{0}回" };
	public static string[] FusionMFButton1 = {"魔獣を合成"};
	public static string[] FusionMFButton2 = {"合成開始"};
	public static string[] FusionMFButton3 = {"キャンセル"};
	public static string[] FusionMFButton4 = {"合成元魔獣変更"};
	public static string[] FusionLBButton1 = {"限界突破"};
	public static string[] FusionLBButton2 = {"限界突破開始"};
	public static string[] FusionLBButton3 = {"キャンセル"};
	public static string[] FusionLBButton4 = {"限界突破魔獣変更"};
	public static string[] FusionMFResult1 = {"「{0}」\nが魔獣合成されました。"};
	public static string[] FusionMFResult2 = {"魔獣合成に失敗しました。"};
	public static string[] FusionMFResult3 = {"魔獣合成を続けますか？"};
	public static string[] FusionMFResult4 = {"魔獣合成結果"};
	public static string[] FusionLBResult1 = {"「{0}」\nが限界突破しました。"};
	public static string[] FusionLBResult2 = {"限界突破に失敗しました。"};
	public static string[] FusionLBResult3 = {"限界突破を続けますか？"};
	public static string[] FusionLBResult4 = {"限界突破結果"};
	public static string[] FusionMadoushiLB1 = {"限界突破する魔獣を選択するんッだ！\n限界突破すれば魔獣の最大LvがUP\nするッぞ！"};
	public static string[] FusionMadoushiErr1 = {"魔獣合成、限界突破出来る魔獣が\nいないようだッな！"};
	/// <summary>
	/// {0} is the currency cost on the last line. FusionDialog2 is the limit-break version with the
	/// same slot.
	/// </summary>
	public static string[] FusionDialog1 = {"魔獣合成を行います。合成に使用された\n魔獣は消滅します。合成を行いますか？\n{0}ジュエリを使用します"};
	public static string[] FusionDialog2 = {"限界突破を行います。限界突破に使用された\n魔獣は消滅します。限界突破を行いますか？\n{0}ジュエリを使用します"};
	/// <summary>
	/// {0} and {1} carry the same number in two sentences: over that many selected, reduce to that
	/// many or fewer. The caller must pass the limit twice.
	/// </summary>
	public static string[] FusionDialogErr1 = {"{0}体以上の魔獣が選択されています。\n選択魔獣を{1}体以下にしてください。"};
	public static string[] FusionDialogErr2 = {"最大Lvに達しているので\nこれ以上魔獣合成は出来ません。"};
	public static string[] FusionMonsterCheckMessage =
	{"レアリティが[R]以上の魔獣が\n合成素材に含まれています。\n本当に投入してもよろしいですか？"};
	public static string[] HomeQuestDestroyCheckForMonsterFusion =
	{"探索中のデータが存在するため\n魔獣合成はできません。\n中断データを破棄しますか？"};
	/// <summary>
	/// {0} is set between full-width spaces, so it stands apart from the words on both sides.
	/// </summary>
	public static string[] HomePartyCapacityOver = {"コストが　{0}　オーバーしています。"};
	public static string[] HomePartyEquipRemove = {"倉庫に入るモンスターの装備を\nすべてはずしますか？"};
	public static string[] HomePartyEquipRemoveYes = {"はずす"};
	public static string[] HomePartyEquipRemoveNo = {"そのまま"};
	/// <summary>
	/// {0} skill name in 【】, {1} its description, {2} target monster in 「」, each on separate lines.
	/// </summary>
	public static string[] StorageUseConfirmSkillBook =
	{"【{0}】\n{1}\n\n上記スキルブックを\n「{2}」に\n使用します。よろしいですか？"};
	/// <summary>
	/// Same three slots as StorageUseConfirmSkillBook in the same order, followed by a warning that
	/// a forgotten skill cannot be restored.
	/// </summary>
	public static string[] StorageUseConfirmForgetSkill =
	{"【{0}】\n{1}\n\n「{2}」の\n上記スキルを\n忘れさせます。よろしいですか？\n\n★★★　！注意！　★★★\n忘れさせたスキルを\n　後から戻すことは出来ません。"};
	public static string[] ReviewPageDialogYahoo = {"公式サークルに登録して、他のプレイヤーと\n交流しよう！登録すると、もれなく\n「シルバーチケット」をプレゼント！\n"};
	public static string[] SummonContinueSP_SR = { "SR以上保証" };
	public static string[] SummonContinueSP_L = { "L以上保証" };
	public static string[] LoginPrize_Good = { "特賞！" };
	public static string[] LoginPrize_Friend = { "フレンド報酬！" };
	public static string[] LoginPrize_Mes01 = { "おめでとうございます！\nプレゼントボックスより報酬をお受け取りください！" };
	public static string[] LoginPrize_Mes02 = { "フレンド全員に以下のフレンド報酬が送られました！" };
	public static string[] LoginPrize_Mes03 = { "「{0}」さんから\nフレンド報酬が送られました！" };
	public static string[] LoginPrize_Mes04 = { "{0}名の\nフレンドから報酬が送られました。" };
	public static string[] LoginPrize_Mes05 = { "プレゼントボックスより報酬をお受け取りください。" };
	public static string[] SummonBoxTitle = { "BOXサモン" };
	/// <summary>
	/// "{0, 2}" right-aligns the count in a field two characters wide: 7 becomes " 7" and 12 stays
	/// "12". Longer values such as 123 are not cut.
	/// </summary>
	public static string[] SummonBoxText_RemainNum = { "残り {0, 2} 個" };
	public static string[] SummonBoxText_BeginTime = { "{0, 2}月{1, 2}日 ～　" };
	public static string[] SummonBoxText_EndTime = { "{0, 2}月{1, 2}日 まで" };
	public static string[] SummonBoxText_CheckRest = { "アイテム確認" };
	public static string[] SummonBoxSoldOut = { "{0}\n完売しました。" };
	public static string[] StorageAllSelectSell_Monster = {"選択した魔獣を一括売却します。"};
	public static string[] StorageMonsterSellCheckMessage =
	{"売却する魔獣の中に、以下の\nレアリティが[R]以上の魔獣が含まれています。\n本当に売却して、問題ないでしょうか？"};
	public static string[] StorageSkillBookSellCheckMessage =
	{"売却するスキルブックの中に、以下の\n貴重なスキルブックが含まれています。\n本当に売却してもよろしいですか？"};
	/// <summary>
	/// {0} item name, {1} count after a half-width "x", {2} price followed directly by "J".
	/// </summary>
	public static string[] StorageStackItemSell_Confirm = { "{0} x {1}\nを{2}Jで売却します。\nよろしいですか？" };
	public static string[] SummonNormalTitle = { "ノーマルサモン" };
	public static string[] SummonSPTitle = {"スペシャルサモン"};
	/// <summary>
	/// The limit of 10 and the extra [10] are fixed in the text.
	/// </summary>
	public static string[] EventBattleAskHelp = {"要請できる人数は10人までです。\n角笛を使って、要請人数を\nあと[10]人増やしますか？"};
	/// <summary>
	/// The fixed "21人以上" and "20人以下" describe the same limit from both sides, one more than 20 and
	/// 20 or fewer. Neither figure is a placeholder.
	/// </summary>
	public static string[] EventBattleAskHelp_2 = {"21人以上のプレイヤーが選択されています。\n要請人数は20人以下にしてください。"};
	/// <summary>
	/// Ends with a line break and a space, adding a blank trailing line to the button label.
	/// SummonSPButtonText ends with a bare line break.
	/// </summary>
	public static string[] SummonNormalButtonText = { "無料で召喚可能\n " };
	public static string[] SummonSPButtonText = { "高確率でレアな\n魔獣が出現\n" };
	public static string[] SummonSPBoxButtonText = { "箱からお宝を\n取り出そう" };
	public static string[] SummonTicketBoxTitle = { "チケットBOXサモン" };
	public static string[] SummonTicketBoxButtonText = { "箱からお宝を\n取り出そう\n" };
	public static string[] SummonBoxResetText = { "BOXサモンをリセット" };
	public static string[] SummonBoxResetConfirmText ={"BOXサモンをリセットしますか？\nリセットすると、BOXサモンを\n最初から利用することが出来ます。"};
	public static string[] SummonBoxResetSuccessText = { "BOXサモンをリセットしました。" };
	public static string[] SummonTicketButtonText = { "専用チケットを\n使って召喚" };
	/// <summary>
	/// {0} is how many resets are left: 2 gives "リセット残り回数2回".
	/// </summary>
	public static string[] SummonBoxResetNumText = { "リセット残り回数{0}回" };
	public static string[] EventBattlePlayerList2 = {"フレンドを選択して下さい"};
	public static string[] ItemExchange_Title ={"アイテム交換"};
	public static string[] ItemExchange_TopBtn = {"交換しに行く"};
	public static string[] ItemExchange_ConfirmExchange = {"{0}\nこのアイテムと交換します。よろしいですか？"};
	public static string[] ItemExchange_FinishExchange = {"アイテムを交換しました。"};
	public static string[] ItemExchange_EventError = {"アイテム交換イベントが終了しています。"};
	/// <summary>
	/// Four slots for a date range: start month, start day, end month, end day.
	/// </summary>
	public static string[] ItemExchange_EventDate = {"{0}月{1}日 ～ {2}月{3}日"};
	public static string[] ItemExchange_ExchangeBtn = {"交換"};
	public static string[] EventBossRush_TeamReward ={"チーム特典"};
	public static string[] EventBossRush_GoMain ={"戦場へ"};
	public static string[] EventBossRush_FriendData ={"参加フレンド情報"};
	public static string[] EventBossRush_AwardCheck ={"報酬確認"};
	public static string[] EventBossRush_ReturnList ={"リストへもどる"};
	public static string[] EventBossRush_UseItemHP ={"回復してバトル開始"};
	/// <summary>
	/// {0} current HP and {1} maximum inside brackets, then {2} the item name: 40, 100 and "X" give
	/// "[HP : 40 / 100]" followed by "Xを使用して".
	/// </summary>
	public static string[] EventBossRush_UseItemHP_Msg ={"[HP : {0} / {1}]\n{2}を使用して\nHPを回復しますか？"};
	public static string[] EventBossRush_ItemDescHP ={"HPを全回復します"};
	public static string[] EventBossRush_List ={"魔獣戦リスト"};
	public static string[] EventBossRush_Data ={"魔獣戦情報"};
	public static string[] EventBossRush_ComboLabel ={"現在の連勝数"};
	/// <summary>
	/// {0} is the win streak, followed by a half-width space and "連勝中".
	/// </summary>
	public static string[] EventBossRush_ComboFormat ={"{0} 連勝中"};
	public static string[] EventBossRush_ComboNone ={"連勝数無し"};
	public static string[] EventBossRush_CardName_Boss ={"ボス"};
	public static string[] EventBossRush_CardName_RareBoss ={"レアボス"};
	public static string[] EventBossRush_CardName_Treasure ={"宝箱"};
	public static string[] EventBossRush_CardName_RareTreasure ={"豪華宝箱"};
	public static string[] EventBossRush_CardName_Shuffle ={"シャッフル"};
	public static string[] EventBossRush_CardName_Wild ={"ワイルドカード"};
	public static string[] EventBossRush_CardOption_DamageUP ={"ダメージアップ"};
	public static string[] EventBossRush_CardOption_Bonus ={"ボーナスバトル"};
	public static string[] EventBossRush_CardOption_Grade ={"グレードアップ中"};
	public static string[] EventBossRush_UseCard_Confirm ={"このカードを使用しますか？"};
	public static string[] EventBossRush_BattleStart ={"回復せずにバトル開始しますか？"};
	public static string[] EventBossRush_RentalAward_Title ={"フレンドサポータ―報酬"};
	public static string[] EventBossRush_RentalAward_Msg ={"あなたの魔獣が{0}回サポートしたよ！\n報酬がプレゼントボックスに送られました。"};
	public static string[] EventTansaku_Description ={"説明"};
	public static string[] EventTansaku_Award ={"報酬"};
	/// <summary>
	/// {0} name and {1} count joined by "×" with uneven spacing. The monster and currency formats
	/// below use full-width spaces instead.
	/// </summary>
	public static string[] EventTansaku_Format_Item ={"{0}  ×　{1}個"};
	public static string[] EventTansaku_Format_Monster ={"{0}　×　{1}体"};
	public static string[] EventTansaku_Format_MoneySummon ={"{0}　{1}"};
	public static string[] BattlePauseTitle ={"状態異常アイコン一覧"};
	public static string[] BattlePauseEffectNote_Heal ={"時間経過に応じてHP回復"};
	public static string[] BattlePauseEffectNote_Poison ={"毒。時間経過に応じてHP減少"};
	/// <summary>
	/// The dodge, counter and shield notes each end by warning about effective range.
	/// </summary>
	public static string[] BattlePauseEffectNote_Dodge ={"与ダメージ攻撃を100%回避\n有効射程に注意！"};
	public static string[] BattlePauseEffectNote_Counter ={"与ダメージ攻撃を受けた際に、カウンター\n有効射程に注意！"};
	public static string[] BattlePauseEffectNote_Shield ={"与ダメージ攻撃の威力を軽減\n[貫]付きのスキルに対しては無効。有効射程に注意！"};
	public static string[] BattlePauseEffectNote_FixState ={"一切の状態異常に掛からなくなる"};
	/// <summary>
	/// {0} is the amount needed and {1} the amount held: 3 and 5 give "必要 3 / 所持 5".
	/// </summary>
	public static string[] ItemExchangeItemNum = {"必要 {0} / 所持 {1}"};

	/* 共通定義体アクセス */
	public static string GetString(string[] in_Str)
	{
		// Returns element zero and ignores the rest. An empty array throws
		// IndexOutOfRangeException and a null argument throws NullReferenceException, so every
		// field here must keep at least one element.
		return in_Str[0];
	}
	/* 共通定義体アクセス */
	public static string[] GetString(string[][] in_Str)
	{
		// Returns the first inner array itself, not a copy. A caller that writes into the result
		// changes the shared table for every later caller, and an index past the inner array's
		// length throws at that caller.
		return in_Str[0];
	}
}
