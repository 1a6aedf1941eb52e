/*
 * Sends the three monster-fusion server calls and keeps the parsed reply of each for callers to
 * read. Each Request method first replaces its result field with a fresh default object and builds
 * a form. It then sets CodePath and FormInfo on the base class and calls ExecRequest. The matching
 * Success callback overwrites the field with the JSON reply parsed by LitJson. Callers poll
 * isExecRequest and then read the result through the get methods, and every error goes to
 * CommonCallbackErrorToReturnHome.
 */
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Reply of the max-level fusion call; JsonMapper fills fields by matching names, so a field absent
/// from the reply keeps its default here, e.g. Success stays false.
/// </summary>
[ System.Serializable ]
public class FusionMaxLevelUpResult
{
	public bool Success = false;
	public bool Check = false;
	public int Code = 0;
	
	public int Level;
	public int LevelUp = 0;
	public int MaxLevel;
	public int MaxLevelUp = 0;
	
	public int HP;
	public int Attack;
	public int Guard;
	public int Critical;
	public int Speed;
}

public class AppWebFusion : AppWeb
{
	//【 ステータス 】
	MonsterFusionParam MonsterFusionParam;
	FusionExpUpResult FusionExpUpResult;
	FusionMaxLevelUpResult FusionMaxLevelUpResult;
	
	
	//
	public MonsterFusionParam getMonsterFusionParam(){ return MonsterFusionParam; }
	public FusionExpUpResult getFusionExpUpResult(){ return FusionExpUpResult; }
	public FusionMaxLevelUpResult getFusionMaxLevelUpResult() { return FusionMaxLevelUpResult; }
	public bool isExecRequest{ get{ return IsExecRequest(); } }
	
	
	//■ 合成パラメータデータ
	public void RequestMonsterFusionParam()
	{
		//【初期化】
		MonsterFusionParam = new MonsterFusionParam();

		// No fields are added: the parameter call sends an empty form.
		WWWForm form = new WWWForm ();

		//フォーム送信
		CodePath = "Game2/Monster/GetMonsterFusionParam.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestMonsterFusionParamSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void RequestMonsterFusionParamSuccess( string text )
	{
		//結果の取り出し
		MonsterFusionParam = JsonMapper.ToObject<MonsterFusionParam>( text );
	}
	
	
	//■ 経験値合成
	public void RequestFusionExpUp( int BaseMonsterOwnID, int[] FeedMonsterOwnIDs, int ParamID, int ParamVer )
	{
		//【初期化】
		FusionExpUpResult = new FusionExpUpResult();
		
		// The result was reset just above, so a reader polling before the reply arrives sees a
		// default result rather than the one from the previous fusion.
		WWWForm form = new WWWForm ();

		form.AddField("UserID", UserStatus.systemInfo.UserID );
		form.AddField("BaseID", BaseMonsterOwnID );
		// Feed IDs are numbered from 1 and FeedNum tells the server how many to read; e.g. {5, 9}
		// sends FeedNum=2, FeedID1=5, FeedID2=9, and an empty array sends only FeedNum=0.
		form.AddField("FeedNum", FeedMonsterOwnIDs.Length );
		for( int i = 0; i < FeedMonsterOwnIDs.Length; ++i ) form.AddField("FeedID"+(1+i), FeedMonsterOwnIDs[i] );
		form.AddField("ParamID", ParamID );
		form.AddField("ParamVer", ParamVer );
		
		//フォーム送信
		CodePath = "Game2/UserOwnMonster/FusionExpUp.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestFusionExpUpSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true  );
	}
	public void RequestFusionExpUpSuccess( string text )
	{
		//結果の取り出し
		FusionExpUpResult = JsonMapper.ToObject<FusionExpUpResult>( text );
	}
	
	
	//■ 進化合成
	public void RequestFusionMaxLevelUp( int BaseMonsterOwnID, int[] FeedMonsterOwnIDs, int ParamID, int ParamVer )
	{
		//【初期化】
		FusionMaxLevelUpResult = new FusionMaxLevelUpResult();
		
		WWWForm form = new WWWForm();

		form.AddField("UserID", UserStatus.systemInfo.UserID );
		form.AddField("BaseID", BaseMonsterOwnID );
		form.AddField("FeedNum", FeedMonsterOwnIDs.Length );
		for( int i = 0; i < FeedMonsterOwnIDs.Length; ++i ) form.AddField("FeedID"+(1+i), FeedMonsterOwnIDs[i] );
		form.AddField("ParamID", ParamID );
		form.AddField("ParamVer", ParamVer );
		
		//フォーム送信
		CodePath = "Game2/UserOwnMonster/FusionMaxLevelUp.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestFusionMaxLevelUpSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true  );
	}
	public void RequestFusionMaxLevelUpSuccess( string text )
	{
		//結果の取り出し
		FusionMaxLevelUpResult = JsonMapper.ToObject<FusionMaxLevelUpResult>( text );
	}
	
}
