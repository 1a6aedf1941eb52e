/*
 * Holds the tutorial script as static text tables: opening slideshow pages, the mentor's guidance
 * lines and a button label. Each is held either as a one-element string[] or as a string[][] whose
 * single inner array lists several pages of text. The two GetString overloads return index 0 of
 * either shape, and the embedded \n escapes set the line breaks within each page.
 */
using UnityEngine;

/// <summary>
/// Every field is public, static and writable, so any caller holding a table can change its entries
/// for the rest of the run; YabageTextConv.GetString(string[][]) does this when given one, writing
/// converted strings into the inner array.
/// </summary>
public class IntroText {
	//オープニング スライドショーテキスト
	public static string[][] IntroSlideshow = new string[][] {
		new string[] { 
			"数千年続く終えんすることのない大戦。\nその歴史の中に最強とうたわれる\n伝説の騎士たちがいた。", 
			"古より伝わる力でどう猛な獣を従え\n野を駆け空を飛び数多の戦場を駆け巡った。",
			"彼らはどの国家にも属さず\n戦争に疲れ切った世界の中で\n弱者のためだけにその力をふるった。",
			"彼らは再び世界の表舞台に立とうとしている。\n悠久の戦いに終わりを告げるために…。",
		},
	};
	
	//養成師テキスト (導入)
	public static string[][] IntroMentor1 = new string[][] {
		new string[] {
			"ようこそ\n『ユーグランス』の世界へ。\nお前が見習いの『 獣騎士\n（バディナイト）』か。",
			"わたしがお前の世話を\n引き受けることになった。\n長く付き合う事になると\n思うが、よろしく頼む。",
			"ここは、今後のお前の活動の\n中心となる『 ホーム 』と\n呼ばれるところだ。\nすべては、このホームが起点と\nなるので、覚えておくように。",
			"早速だが\nまずは相棒（バディ）となる\n『 魔獣（まじゅう）』を\n決めるところから始めよう。",
		},
	};
	//養成師テキスト (導入 2)
	public static string[][] IntroMentorSelMonster = new string[][] {
		new string[] {
			"ホームにいる上の３匹の中から\n気になった魔獣をタッチして\nくれ。\nこれで決定ではないので、\n気楽にな。",
		},
	};
	//養成師テキスト (導入 メインモンスター決定)
	public static string[] IntroDecideMonsterBtn = new string[] {
		"この魔獣に決定",

	};
	//養成師テキスト (導入 3)
	public static string[][] IntroMentor2 = new string[][] {
		new string[] {
			"相棒の魔獣を一体決めてみよう。\n\n選ばなかった魔獣も今後の冒険\nでいずれまた出会えるだろう。\n今は、直感で選ぶといい。",
		},
	};
	//養成師テキスト (導入 3-1)
	public static string[] IntroMentor_MonsterExplain_1 = new string[] {
		"『 ウルフ 』は、\n全体的にバランスの取れた\nオーソドックスな魔獣だ。\nこの魔獣を相棒にするのか？",
	};
	//養成師テキスト (導入 3-2)
	public static string[] IntroMentor_MonsterExplain_2 = new string[] {
		"『 ハンババ 』は、\n素早さが低い代わりに、\n攻撃力と耐久力に優れる\n魔獣だ。\nこの魔獣を相棒にするのか？",
	};
	//養成師テキスト (導入 3-3)
	public static string[] IntroMentor_MonsterExplain_3 = new string[] {
		"『 ロシナンテ 』は、\n少々パワー面に難があるが、\n素早い連続行動が可能だ。\nこの魔獣を相棒にするのか？",
	};
	//養成師テキスト (導入 4)
	public static string[][] IntroMentor3 = new string[][] {
		new string[] {
			"相棒となる魔獣が決まったな。\nふっ どうやら魔獣もお前の\nことが気に入ったようだ。",
			"わたしはいつでも\n『 養成所 』にいる。\n養成所について、\n軽く教えておこう。",
			"養成所では『 講習 』と\n呼ばれる様々な目標を用意\nしている。「講習」をクリア\nする毎に、その難易度に\n応じた褒美を与えよう。",
			"新米のお前を鍛えるべく、\n特製の講習メニューを\n多数用意しておいたぞ。\nふふふ。どうだ、\n楽しみだろう？",
			"ホーム画面の下側に\n養成所のボタンがあるので、\nそれをタップして来るのだ。\n\nわたしは先に行っているぞ。",
		},
	};
	//養成所目標1 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_01_A = new string[] {
		"まずは「養成所」ボタンを\nタップしてくれ。",

	};
	//養成所目標1 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_01_B = new string[] {
		"すると、受けられる「講習」の\n一覧が表示される。今回は\n今受けられる唯一の「講習」、\n【初心者講習1】パーティー\nを選択するのだ。",

	};
	//養成所目標1 終了 ナビゲーションパーティー
	public static string[] Intro_PartySet_A = new string[] {
		"この「講習」は今確認した通り\nパーティに１体魔獣をセット\nするのが達成条件だ。早速、\n実践してみよう。「パーティ」\nボタンをタップするのだ。",

	};
	//養成所目標1 終了 ナビゲーションパーティー セットを押す
	public static string[][] Intro_PartySet_B = new string[][] {
		new string[]{
			"タップすると、このように\n『 パーティ編成画面 』へと\n移動する。ここでお前の持つ\n全ての魔獣から、誰と行動を\n共にするのかを決めるのだ。",
			"「メイン」をタップしてくれ。\n『 メインモンスター 』\nすなわちお前の相棒を\n設定しよう。",

		},
	};
	//養成所目標1 終了 ナビゲーションパーティー モンスター選択
	public static string[] Intro_PartySet_C = new string[] {
		"お前の持つ魔獣の一覧が\n表示される。\n今回は先程手に入れた魔獣を\n改めて相棒として設定しよう。"

	};
	//養成所目標1 終了 ナビゲーションパーティー モンスター選択後
	public static string[] Intro_PartySet_D = new string[] {
		"設定できたようだな。\n右上の「ホーム」ボタンを\nタップして、\nホームに戻ってくれ。"
	};
	
	//養成所目標2 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_02_A = new string[] {
		"これにて\n【初心者講習1】パーティー\nは無事達成だ。「講習」を達成\nしたら、報酬を受け取ろう。\n「養成所」ボタンをタップだ。",

	};
	//養成所目標2 終了 ナビゲーション報酬
	public static string[] Intro_Nursery_02_B = new string[] {
		"達成した「講習」は講習名の\n横にプレゼントアイコンが\n表示される。タップして\n達成報酬を受け取るのだ。",

	};
	//養成所目標2 終了 ナビゲーションプレゼントボックス
	public static string[][] Intro_Nursery_02_C = new string[][] {
		new string[]{
			"様々な経路で入手した報酬は、\n一旦この\n『 プレゼントボックス 』\nに置かれる。",
			"「プレゼントボックス」で\n「受け取る」ボタンをタップ\nすることで報酬を『 倉庫 』\nに移動出来るぞ。「受け取る」\nボタンをタップしてくれ。"
		},
	};
	//養成所目標2 終了 ナビゲーションBACK
	public static string[] Intro_Nursery_02_D = new string[] {
		"報酬を受け取ったな。\n『 ＢＡＣＫ 』ボタンを\nタップすると、一つ前の\n画面に戻れる。これを使って\n養成所に戻ってくれ。",
	};
	
	//養成所目標3 終了 ナビゲーション
	public static string[] Intro_Nursery_03_A = new string[] {
		"次の講習は、\n【初心者講習2】探索Lv.1\nだ。\n\n『 探索 』に向かうぞ！",

	};
	//探索目標1 始め ナビゲーション 探索
	public static string[] Intro_Adventure_01_A = new string[] {
		"とうとう冒険に旅立つ時が\n来たな。\n「探索」ボタンを\nタップしてくれ。",

	};
	//探索目標1 始め ナビゲーション 探索 [前半]
	public static string[][] Intro_Adventure_01_B = new string[][] {
		new string[] {
			"「探索」について説明しよう。\n「探索」とは相棒の魔獣達と\n共に、この広大な大陸\n『ユーグランス』の各地を\n冒険し……",
			"道中に立ちふさがる敵を倒して\n経験値を獲得したり、魔獣が\n装備する『 キット 』の\n原料となる『 開発素材 』を\n手に入れたりすることで……",
			"自らや魔獣を鍛え、また、\n魔獣との絆を育んでいく…\nという一連の流れの事を指す。\n数多くの「探索」をこなす事が\n成長への早道だ。",
			"次に画面について。\n画面上にお前と相棒の様子が\n表示されている。\nほう、なかなか甲冑姿が\n似合っているではないか。",
			"ちなみに「探索」中の魔獣は、\nリアルバージョンで表示\nされる。「ホーム」画面での\n様子とは一味違った勇姿は\n一見の価値があるぞ。",
			"画面下は近辺の地図だ。\n地図上の赤い丸をタップすると\nその場所に向けて移動する。\n移動を繰り返してゴールを\n目指すのだ。",
			"待たせたな。\nではそろそろ初めの一歩を\n踏み出そうか。\n画面右端の赤い丸をタップして\n移動するのだ。",
		},
	};
	//探索目標1 始め ナビゲーション 探索 開発素材
	public static string[] Intro_Adventure_01_C = new string[] {
		"「開発素材」を手に入れたな。\n素材を持ち帰ると、魔獣が\n装備する「キット」の開発が\n出来るぞ。では引き続き赤丸を\nタップして前に進むのだ。",

	};
	//雑魚戦1 始め ナビゲーション
	public static string[] Intro_Zako_01_A = new string[] {
		"むっ！とうとう敵魔獣と\n遭遇したな。振りかかる\n火の粉は払わねばなるまい。\n剣ボタンをタップして\n敵魔獣を倒すのだ！",

	};
	//雑魚戦1 終了後 ナビゲーション
	public static string[] Intro_Zako_01_B = new string[] {
		"おめでとう！最初の敵を倒した\nようだな。相棒をねぎらって\n絆を深めてくれ。\n『 グッジョブ 』を\nタップするのだ。",

	};
	//探索目標1 始め ナビゲーション 探索 [後半]
	public static string[][] Intro_Adventure_Exp = new string[][] {
		new string[] {
			"相棒との絆は\n『 BuddyEXP 』\nという値で示される。",
			"「グッジョブ」などで\n「BuddyEXP」を\n規定値までためることで、\n魔獣の『 コスト 』が\n下がるぞ。",
			"「コスト」を下げる事で、\nより強い魔獣と一緒に\nパーティを組むことが\n出来るが…より詳しい説明は\n後の機会に譲ろう。",
			"また、敵魔獣を倒すと\n魔獣は経験値を入手する。\n経験値を一定量入手する事で\n魔獣のレベルが上がり、\nさらに強くなるぞ。",
			"得られる経験値は敵の強さに\n比例する。大きな試練は、\n乗り越える事で得られる物も、\nまた大きいのだ。",
			"話が長くなってしまったな。\n赤丸をタップして\n「探索」を再開しよう。\nそろそろゴールも近いぞ。",
		},
	};
	//探索目標1 終了 ナビゲーション 報酬・プレゼント
	public static string[][] Intro_Battle_01_A = new string[][] {
		new string[] {
			"むう…！先ほどの小物とは\n比較にならないこの威容…\nどうやらこの鳥型魔獣\n「ロック」がこのマップの\nボスのようだな。",
			"画面下部の丸い攻撃ボタンの\nゲージがたまったらタップして\nボスを攻撃するのだ！",
			"なおボスとの戦いは通常とは\n異なり双方がリアルタイムに\n行動する。ボヤボヤしていると\n一方的に攻撃を受け続けるぞ。\n気を引き締めて掛かれ！"
		},
	};
	//探索目標1 終了 ナビゲーション ボスレポート
	public static string[] Intro_Battle_01_B = new string[] {
		"ボスを倒したな、おめでとう！\nそれにしても近隣に名をとどろ\nかす怪鳥「ロック」をこうも\n容易く倒すとは…ふっなかなか\n鍛えがいがありそうだ。",
	};
	//探索目標1 終了 ナビゲーション ボスレポート　[後半]
	public static string[][] Intro_Battle_01_C = new string[][] {
		new string[] {
			"ボスを倒すと\n『 プレイヤーポイント 』を\n獲得できる。これが一定値\n貯まると『 プレイヤー\nランク』がアップするぞ。",
			"「プレイヤーランク」は\nお前自身の「獣騎士」としての\n成熟度を示す。上がることで\n様々な恩恵が得られるので、\n日々の精進を怠らぬようにな。",
		},
	};
	//養成所目標4 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_04_A = new string[] {
		"おめでとう！\n【初心者講習2】探索Lv.1\nをクリアーしたようだな。\n次の「講習」が待っている。\n「養成所」を選択してくれ。",

	};
	//養成所目標4 終了 ナビゲーション報酬
	public static string[] Intro_Nursery_04_B = new string[] {
		"プレゼントアイコンを\nタップして、\n報酬内容を確認してくれ。",

	};
	//養成所目標4 終了 ナビゲーションプレゼントボックス
	public static string[] Intro_Nursery_04_C = new string[] {
		"「受け取る」ボタンを\nタップして、\nプレゼントを受け取るのだ。",

	};
	//養成所目標4 終了 ナビゲーションBACK
	public static string[] Intro_Nursery_04_D = new string[] {
		"報酬を受け取ったな。\n『 ＢＡＣＫ 』ボタンを\nタップして「養成所」に\n戻ってくれ。",

	};
	
	//養成所目標5 終了 ナビゲーション
	public static string[] Intro_Nursery_05_A = new string[] {
		"次の「講習」は\n【初心者講習3】開発Lv.1\nだ。\n開発を行うぞ！",

	};
	//開発目標1 始め デフォルト
	public static string[][] Intro_Craft_01_Home = new string[][] {
		new string[] {
			"『 探索 』で集めた素材を\n『 開発 』に費やすことで、\n魔獣が装備する\n『 キット 』を制作できる。",
			"高性能な「キット」を\n身に付けることで、\n魔獣は大きく強化される。\nぜひここで「開発」について\nしっかり学んでほしい。",
			"では「開発」ボタンをタップし\nキットを作ってくれる\n『 ドワーフおじさん 』の\n工房へと向かおう。",
		},
	};
	//開発目標1 始め ナビゲーション 開発メニューから選択
	public static string[] Intro_Craft_01_A = new string[] {
		"初めてのキット開発ならば、\n「レザーヘルム」が\nオススメだぞい。\n「レザーヘルム」を\nタップするのじゃ！",

	};
	//開発目標1 始め ナビゲーション 詳細画面から開発開始
	public static string[] Intro_Craft_01_B = new string[] {
		"この画面では、選択した\n「キット」についてのキニナル\n情報が一望できるぞい。\nでは「開発開始」を\nタップするのじゃ！",

	};
	//開発目標1 始め ナビゲーション 素材を投入
	public static string[] Intro_Craft_01_C = new string[] {
		"先ほどお前が手に入れた\n素材「ムースの羽」に\nチェックを入れて\n「素材を投入」ボタンを\nタップするのじゃ！",

	};
	//開発目標1 始め ナビゲーション 製作開始
	public static string[] Intro_Craft_01_D = new string[] {
		"「製作開始」を選択して\n開発を始めるぞい！",

	};
	//開発目標1 終了 ナビゲーション
	public static string[] Intro_Craft_01_E = new string[] {

		"「開発」を開始したな！\nじゃが、まだ素材が\n足りとらんようじゃな。\n「探索」に行ってさらに\n素材を集めるんじゃ！",

	};
	
	//養成所目標6 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_06_A = new string[] {
		"おめでとう！\n【初心者講習3】開発Lv.1\nをクリアーしたようだな。\n次の「講習」が待っている。\n「養成所」を選択してくれ。",

	};
	//養成所目標6 終了 ナビゲーション報酬
	public static string[] Intro_Nursery_06_B = new string[] {
		"プレゼントアイコンを\nタップして、\n報酬内容を確認してくれ。",

	};
	//養成所目標6 終了 ナビゲーションプレゼントボックス
	public static string[] Intro_Nursery_06_C = new string[] {
		"「受け取る」ボタンを\nタップして、\nプレゼントを受け取るのだ。",

	};
	//養成所目標6 終了 ナビゲーションBACK
	public static string[] Intro_Nursery_06_D = new string[] {
		"報酬を受け取ったな。\n『 ＢＡＣＫ 』ボタンを\nタップして「養成所」に\n戻ってくれ。",

	};
	
	//養成所目標7 終了 ナビゲーション
	public static string[] Intro_Nursery_07_A = new string[] {
		"次の「講習」は\n【初心者講習4】探索Lv.2\nだ。\n探索に向かうぞ！",

	};
	//探索チュートリアル2 始め デフォルト
	public static string[] Intro_Adventure_02_A = new string[] {
		"次の冒険に旅立つ時がきたな。\n\n「探索」ボタンを\nタップしてくれ。",

	};
	
	//探索目標2　始め　プレイヤー　スタートマス
	public static string[] Intro_Adventure_02_Start = new string[] {
		"さあ、二度目の探索だ。\n今回もゴールを目指して、\n赤い丸をタップし、\n前進するのだ。",
	};

	//探索目標2　始め　プレイヤー　スタートマス
	public static string[] Intro_Adventure_02_Zako = new string[] {
		"むっ！敵魔獣か！剣ボタンを\nタップして撃破するのだ。\nちなみに剣ボタンは連打\nすることで戦闘の演出を\nカットすることが出来るぞ。",
	};

	
	//探索目標2　終了後　プレイヤー　エサ
	public static string[][] Intro_Adventure_02_B = new string[][] {
		new string[] {
			"「エサ」を手に入れたな。\n戦闘終了時、たまに相棒に\n「エサ」を与えられる事が\nある。",
			"どの魔獣にどのエサを\n与えるかにもよるが、\n基本的にエサやりは、\n「グッジョブ」よりも\n絆を深められるチャンスだぞ。",
			"ちなみに「探索」中に手に入る\nアイテムは「クエスト」を\nクリアした時点で、はじめて\n入手が確定し「倉庫」に\n送られる。",
			"不幸にも、お前が「探索」中に\n倒れてしまったり、「探索」の\n続行を諦めた場合は没収されて\nしまうので、相棒達の安全には\n常に細心の注意を払うのだ。",
			"む。不安そうだな。仕方無い。\nならば特別に、今手に入れた\nエサに限り、この場でわたしの\n力で「倉庫」に送ってやろう。\nいいか？特\u3000別\u3000だからな！",
			"さあ、わたしのスーパー配慮で\nお前の不安が雲散霧消した所で\n「探索」を続けよう。\n引き続き赤丸をタップして\n前に進むのだ。",
		},
	};

	//探索目標2　終了後　プレイヤー　素材
	public static string[][] Intro_Adventure_02_C = new string[][] {
		new string[] {
			"おお！こ、これはレア素材\n「イブリスの角」ではないか！",
			"レア素材は非常に貴重だ！\nなにしろコレがあれば\n「キット」の開発が大幅に\nはかどるのだからな！",
			"コレさえあればきっと、\n先ほど完成しなかった\n「レザーヘルム」も\n完成するに違いない。\n良かったな！",
			"後は先程言ったように、\nこの素材の入手を確定すべく、\n慎重にこの「クエスト」の\nクリアを目指そう。最後の丸を\nタップしてボス戦に挑もう。",
		},
	};

	//探索目標2　ボス戦　プレイヤー　開始前
	public static string[][] Intro_Battle_02_A = new string[][] {
		new string[] {
			"こいつがこのMAPのボスだ。\nボス戦では矢印をタッチしてる\n間、左右に移動し続けることが\n出来るぞ。うまく動けばボスの\n攻撃を避けることも可能だ。",
			"闇雲に動かずに、画面上部の\nボスの攻撃ゲージをよく見て、\nボスの攻撃の直前に、不意に\nボスの視界から消えるように\n動くのが、回避のコツだ。",
			"慣れないうちは、中々\n上手くいかないだろうが、\n練習だと思って試してみろ。",
		},
	};
	//探索目標2　ボス戦　プレイヤー　終了後
	public static string[] Intro_Battle_02_B = new string[] { 
			"おめでとう！\nとうとうボスを倒したな。\nどうだ？左右移動のコツは\nつかめたか？", 
	};

	//探索目標2　ボス戦　プレイヤー
	public static string[] Intro_Battle_02_C = new string[] {
		"ではここで相棒に、先ほど\nわたしが倉庫に送ったエサを\nあげてみよう。エサを気に\n入ってもらえればBuddy\nEXPが大きく上がるぞ。",

	};
	
	//養成所目標8 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_08_A = new string[] {
		"おめでとう！\n【初心者講習4】探索Lv.2\nをクリアーしたようだな。\n次の「講習」が待っている。\n「養成所」を選択してくれ。",

	};
	//養成所目標8 終了 ナビゲーション報酬
	public static string[] Intro_Nursery_08_B = new string[] {
		"プレゼントアイコンを\nタップして、\n報酬内容を確認してくれ。",

	};
	//養成所目標8 終了 ナビゲーションプレゼントボックス
	public static string[] Intro_Nursery_08_C = new string[] {
		"「受け取る」ボタンを\nタップして、\nプレゼントを受け取るのだ。",

	};
	//養成所目標8 終了 ナビゲーションBACK
	public static string[] Intro_Nursery_08_D = new string[] {
		"報酬を受け取ったな。\n『 ＢＡＣＫ 』ボタンを\nタップして「養成所」に\n戻ってくれ。",

	};

	//養成所目標9 終了 ナビゲーション
	public static string[] Intro_Nursery_09_A = new string[] {
		"次の「講習」は\n【初心者講習5】開発Lv.2\nだ。\n「キット」を完成させるぞ！",
	};
	//開発チュートリアル2　始め　プレイヤー　レザーヘルムを開発へ
	public static string[] Intro_Craft_02_Home = new string[] {
		"「開発」ボタンをタップし\n「ドワーフおじさん」の\n工房へと向かおう。",
	};
	//開発目標2　始め　プレイヤー　レザーヘルム・レア素材投入
	public static string[] Intro_Craft_02_A = new string[] {
		"新しい素材を\n手に入れたんじゃな？\nでは「素材を投入」を\nタップするのじゃ！",

	};
	//開発目標2　始め　プレイヤー　レザーヘルム・レア素材投入2
	public static string[] Intro_Craft_02_B = new string[] {
		"先ほどお前が手に入れた\n素材「イブリスの角」に\nチェックを入れて\n「素材を投入」ボタンを\nタップするのじゃ！",

	};
	//開発目標2　始め　プレイヤー　レザーヘルム・レア素材投入選択するボタン
	public static string[] Intro_Craft_02_C = new string[] {
		"「製作開始」を選択して\n開発を始めるぞい！",

	};
		
	//養成所目標10 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_10_A = new string[] {
		"おめでとう！\n【初心者講習5】開発Lv.2\nをクリアーしたようだな。\n次の「講習」が待っている。\n「養成所」を選択してくれ。",

	};
	//養成所目標10 終了 ナビゲーション報酬
	public static string[] Intro_Nursery_10_B = new string[] {
		"プレゼントアイコンを\nタップして、\n報酬内容を確認してくれ。",

	};
	//養成所目標10 終了 ナビゲーションプレゼントボックス
	public static string[] Intro_Nursery_10_C = new string[] {
		"「受け取る」ボタンを\nタップして、\nプレゼントを受け取るのだ。",

	};
	//養成所目標10 終了 ナビゲーションBACK
	public static string[] Intro_Nursery_10_D = new string[] {
		"報酬を受け取ったな。\n『 ＢＡＣＫ 』ボタンを\nタップして「養成所」に\n戻ってくれ。",

	};
	
	//養成所目標11 終了 ナビゲーション
	public static string[] Intro_Nursery_11_A = new string[] {
		"次の「講習」は\n【初心者講習6】装備\nだ。\n完成したキットを\n装備しよう。",
	};
	//キット装備チュートリアル1 プレイヤー　
	public static string[] Intro_Equip_01_Home = new string[] {
		"「装備」ボタンを\nタップしてくれ。",
	};
	//キット装備チュートリアル1 プレイヤー　レザーヘルムを装備へ
	public static string[] Intro_Equip_01_A = new string[] {
		"先ほど完成した\n「レザーヘルム」を\n相棒に装備させてみよう。",
	};
	//キット装備チュートリアル1 プレイヤー　装備へ遷移し、レザーヘルム装備
	public static string[] Intro_Equip_01_B = new string[] {
		"「装備」ボタンをタップすれば\nパーティに入れた魔獣に\n「キット」を装備させることが\n出来るぞ。",
	};
	//キット装備チュートリアル1 プレイヤー　終了
	public static string[][] Intro_Equip_01_C = new string[][] {
		new string[] {
			"装備出来たようだな。\nうむ、装備前とくらべて\nＨＰが２００程ＵＰしたな。\nこれで、これまでよりも\n戦闘がラクになるはずだ。",
			"右上の「ホーム」ボタンを\nタップして、\nホームに戻ってくれ。",
		},
	};		
	
	//養成所目標12 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_12_A = new string[] {
		"おめでとう！\n【初心者講習6】装備\nをクリアーしたようだな。\n次の「講習」が待っている。\n「養成所」を選択してくれ。",

	};
	//養成所目標12 終了 ナビゲーション報酬
	public static string[] Intro_Nursery_12_B = new string[] {
		"プレゼントアイコンを\nタップして、\n報酬内容を確認してくれ。",

	};
	//養成所目標12 終了 ナビゲーションプレゼントボックス
	public static string[] Intro_Nursery_12_C = new string[] {
		"「受け取る」ボタンを\nタップして、\nプレゼントを受け取るのだ。",

	};
	//養成所目標12 終了 ナビゲーションBACK
	public static string[] Intro_Nursery_12_D = new string[] {
		"報酬を受け取ったな。\n『 ＢＡＣＫ 』ボタンを\nタップして「養成所」に\n戻ってくれ。",

	};
	
	//養成所目標13 終了 ナビゲーション
	public static string[] Intro_Nursery_13_A = new string[] {
		"次の「講習」は\n【初心者講習7】サモン\nだ。\n新しい魔獣の召喚「サモン」に\nついて学んでもらうぞ。",

	};
	
	//召喚チュートリアル1 プレイヤー　サモンへの手順
	public static string[] Intro_Summon_01_Home = new string[] {
		"魔獣召喚術のエキスパート\n『 いにしえの魔導師 』が\n居る召喚場へと向かおう。\n「サモン」ボタンを\nタップしてくれ。",
	};
	//召喚チュートリアル1 プレイヤー　サモンの説明弐
	public static string[][] Intro_Summon_01_A = new string[][] {
		new string[] {
			"お前が新入りの獣騎士か。\n用件は解ってる。魔獣のサモン\nだろ？…フン、ビンゴか。まあ\nそれ以外の用で俺に会いに来る\n奴なぞ、元より居やせんがな。",
			"「サモン」とは何らかの代償を\n支払う事で、足元の魔法陣を\n異界と接続し、様々な魔獣を\nこの場に召喚する儀式だ。",
			"支払った代償が大きいほど、\n強力な魔獣を召喚出来る\n可能性は高くなるが…",
			"今回はＳＰ（サモンポイント）\nを１００消費して行うサモン、\n「ノーマルサモン」で良い\nだろう。青い「サモン」ボタン\nをタップしてくれ。",
		},
	};
	//召喚チュートリアル1 プレイヤー　サモンの説明終わり
	public static string[][] Intro_Summon_01_B = new string[][] {
		new string[] {
			"ほう、Ｒ（レア）級の \n魔獣の召喚に成功したようだ。\n画面左下のアルファベットは\n魔獣の大まかな強さを５段階で\n示す等級章だ。",
			"Ｒは上から３番目の等級だ。\nこの魔獣の特徴を理解し、 \n丹念に育てきることが出来れば\n必ずやお前の力となるだろう。\n大事に育てるがいい…。",
		},
	};
	//養成所目標14 終了 ナビゲーション養成所
	public static string[] Intro_Nursery_14_A = new string[] {
		"おめでとう！\n【初心者講習7】サモン\nをクリアーしたようだな。\n\n「養成所」を選択してくれ。",

	};
	//養成所目標14 終了 ナビゲーション報酬
	public static string[] Intro_Nursery_14_B = new string[] {
		"プレゼントアイコンを\nタップして、\n報酬内容を確認してくれ。",

	};
	//養成所目標14 終了 ナビゲーションプレゼントボックス
	public static string[] Intro_Nursery_14_C = new string[] {
		"「受け取る」ボタンを\nタップして、\nプレゼントを受け取るのだ。",

	};
	//養成所目標14 終了 ナビゲーションBACK
	public static string[] Intro_Nursery_14_D = new string[] {
		"報酬を受け取ったな。\n『ホーム』ボタンを\nタップして「ホーム」に\n戻ってくれ。",

	};
		
	//養成所目標15 終了 ナビゲーション
	public static string[][] Intro_Nursery_15_A = new string[][] {
		new string[]{
			"よく頑張ったな！\nこれで初心者講習は完了だ！\nここからは都度、\n自分の判断で行動し、\n一人前の獣騎士を目指すのだ。",
			"今後は判らない事が出てきたら\n「ヘルプ」を\n確認するように。",
			"では最後に今日の\n『 ログインボーナス 』を\n与えよう。",
			"「ログインボーナス」とは\n１日１回最初のログイン時に\n与えられる報酬のことだ。",
			"毎日ログインし続けることで\nより良いものが貰えるから\n楽しみにしているがいい。",
			"…ではまた会おう。\nわたしはいつでも養成所に\nいるからな。",
		},
	};
		
	/// <summary>
	/// Returns the first entry of a one-dimensional table; each string[] table here has exactly one
	/// element, so this is its whole text. A null table throws NullReferenceException and an empty
	/// one throws IndexOutOfRangeException.
	/// </summary>
	public static string GetString (string[] in_Str)
	{
		return in_Str[0];
	}
	
	/// <summary>
	/// Returns the first inner array itself, not a copy, so changes a caller makes to its elements
	/// show up in the static table; every jagged table here has exactly one inner array.
	/// </summary>
	public static string[] GetString (string[][] in_Str)
	{
		// The returned length is the page count, for example four for IntroSlideshow and six for
		// Intro_Nursery_15_A.
		return in_Str[0];
	}
}
