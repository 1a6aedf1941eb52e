/*
 * Builds the tappable points of the exploration map from quest map data. CreatePointInfo parses a
 * comma-separated string of three-value records into positions centred on this object. CreatePoint
 * then makes a "PointRoot" child holding one "Point_<index>" object per entry, each with a
 * TansakuMap_Point typed as boss or goal, start, passed or normal. GetPos finds points by name,
 * while SetPass and SetTouch go through m_PointArray, which exists only after Initialize.
 */
using System;
using UnityEngine;

public class TansakuMap_PointManage : MonoBehaviour{
	// マスの処理関数に渡すための補正値.
	float m_PointCorrectZ;

	// マス情報.
	TansakuMap_Point[] m_PointArray;

	// アニメーション用プレハブ.
	GameObject	Map_MasuNormal_AnimPrefab;
	// アニメーション用プレハブ.
	GameObject	Map_MasuBoss_AnimPrefab;
	// アニメーション用プレハブ.
	GameObject	Map_MasuGoal_AnimPrefab;

	Vector3 m_StartPos;
	Vector3 m_BossPos;

	/// <summary>
	/// 初期化.
	/// </summary>
	public bool Initialize( float addPosZ, tk2dSpriteCollectionData spriteData, GameObject in_Map_MasuNormal_AnimPrefab, GameObject in_Map_MasuBoss_AnimPrefab, GameObject in_Map_MasuGoal_AnimPrefab ){

		if( spriteData == null ){
			return false;
		}

		// リソースデータからマップデータ作成.
		QuestMapData mapData = QuestDataTbl.Instance.GetMapData();

		if( mapData == null ){
			return false;
		}

		// ポイント情報作成.
		PointInfo[] info = CreatePointInfo( mapData.PointData );

		// Delegates to the array overload once the map string is parsed.
		return Initialize( info,addPosZ,spriteData,in_Map_MasuNormal_AnimPrefab,in_Map_MasuBoss_AnimPrefab,in_Map_MasuGoal_AnimPrefab );
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	public bool Initialize( PointInfo[] info, float addPosZ, tk2dSpriteCollectionData spriteData, GameObject in_Map_MasuNormal_AnimPrefab, GameObject in_Map_MasuBoss_AnimPrefab, GameObject in_Map_MasuGoal_AnimPrefab ){
		
		if( info == null || spriteData == null ){
			return false;
		}

		m_PointCorrectZ = addPosZ;

		Map_MasuNormal_AnimPrefab = in_Map_MasuNormal_AnimPrefab;
		Map_MasuBoss_AnimPrefab = in_Map_MasuBoss_AnimPrefab;
		Map_MasuGoal_AnimPrefab = in_Map_MasuGoal_AnimPrefab;

		// CreatePoint.
		CreatePoint( info,spriteData );

		return true;
	}

	public Vector3 GetPos( int pointIdx ){

		if( pointIdx < 0 ){
			// Negative or unknown indices fall back to the manager's own position rather than
			// failing.
			return transform.position;
		}

		string pointName = CreatePointName( pointIdx );
		GameObject obj = CommonFunc.SearchChild( gameObject, pointName );

		if( obj == null ){
			return transform.position;
		}

		return obj.transform.position;
	}

	public void SetPass( int pointIdx ){

		if( pointIdx < 0 || pointIdx >= m_PointArray.Length ){
			return;
		}
		// Entries stay null when CreatePointChip failed for that index.
		if( m_PointArray[pointIdx] == null ){
			return;
		}

		m_PointArray[pointIdx].SetPassed();
	}

	public void SetTouch( int pointIdx ){
		
		if( pointIdx < 0 || pointIdx >= m_PointArray.Length ){
			return;
		}
		if( m_PointArray[pointIdx] == null ){
			return;
		}
		
		m_PointArray[pointIdx].StartTouchAnim();
	}

	/// <summary>
	/// ポイント情報を作成する.
	/// </summary>
	PointInfo[] CreatePointInfo( string pointInfoString ){
		
		// セット文にする.
		string[] text = pointInfoString.Split(',');
		
		// データの数を数える.
		int length = text.Length;
		// Each point uses three values; only the first two are read here, and a trailing partial
		// record is dropped. For example, 7 values give 2 points.
		int num = length/3;
		
		// 最大・最小マス.
		float moveRange_X = 0.44f;
		float minusMoveRange_X = -0.38f;
		
		// 最大・最小座標.
		float maxPoint_X=0.0f;
		float minPoint_X=0.0f;
		float centerPoint_X=0.0f;
		float maxPoint_Y=0.0f;
		float minPoint_Y=0.0f;
		float centerPoint_Y=0.0f;

		//ワールド座標保存.
		Vector3 worldPos = transform.position;
		worldPos.z += m_PointCorrectZ;
		Vector3 centerPos = worldPos;

		// データ生成.
		PointInfo[] info = new PointInfo[num];
		for( int i=0; i<num; i++ ){

			info[i] = new PointInfo();
			if( info[i] == null ) continue;

			// データ格納位置.
			int type_PosX = i*3+0;			// X移動先の添え字.
			int type_PosY = i*3+1;			// Y移動先の添え字.
			
			// 数値に直す.
			int new_PosX = int.Parse( text[type_PosX] );
			int new_PosY = int.Parse( text[type_PosY] );
			
			// 情報を入れる.
			info[i].PosX = (float)new_PosX*moveRange_X;
			// The negative multiplier makes larger data Y values go downward on screen.
			info[i].PosY = (float)new_PosY*minusMoveRange_X;
			
			// 最大、最小を計算.
			if( i == 0 ){ // 初めは最初の値をいれる.
				maxPoint_X = info[i].PosX;
				minPoint_X = info[i].PosX;
				maxPoint_Y = info[i].PosY;
				minPoint_Y = info[i].PosY;
			}else{ // 最大と最小の計算.
				// x
				if( maxPoint_X > info[i].PosX ){
					maxPoint_X = info[i].PosX;
				}else if( minPoint_X < info[i].PosX ){
					minPoint_X = info[i].PosX;
				}
				// y
				if( maxPoint_Y > info[i].PosY ){
					maxPoint_Y = info[i].PosY;
				}else if( minPoint_Y < info[i].PosY ){
					minPoint_Y = info[i].PosY;
				}
			}
			
			centerPoint_X = (maxPoint_X + minPoint_X)/2; // x
			centerPoint_Y = (maxPoint_Y + minPoint_Y)/2; // y
		}
		
		for( int j=0; j<num; j++ ){
			// This shifts the set so its bounding-box centre lands on this object. For example,
			// data (0,0) and (2,1) scale to (0,0) and (0.88,-0.38). The centre is (0.44,-0.19), so
			// the points end up 0.44 left and 0.44 right of this object.
			info[j].PosX = centerPos.x + (float)info[j].PosX - centerPoint_X;
			info[j].PosY = centerPos.y + (float)info[j].PosY - centerPoint_Y;
		}
		
		return info;
	}

	/// <summary>
	/// チップ生成.
	/// </summary>
	bool CreatePoint( PointInfo[] info, tk2dSpriteCollectionData spriteData ){
		
		if( info == null ){
			Util.Log( "CreatePoint : PointInfo is null." );
			return false;
		}

		// データ格納用.
		int num = info.Length;
		m_PointArray = new TansakuMap_Point[num];
		if( m_PointArray == null ){
			Util.Log( "CreatePoint : cant create PointArray." );
			return false;
		}

		// 親となるオブジェクトを生成.
		GameObject rootObj = new GameObject( "PointRoot" );
		if( rootObj == null ){
			Util.Log( "CreatePoint : cant create point root object." );
			return false;
		}

		// ワールド座標保存.
		Vector3 worldPos = transform.position;
		worldPos.z += m_PointCorrectZ;

		// 位置とサイズをセット.
		rootObj.transform.position = worldPos;
		// Parenting after setting the world position keeps that position.
		rootObj.transform.parent = transform;

		// チップ生成.
		for( int i = 0; i < num; i++ ){
			Vector3 pos = new Vector3( info[i].PosX, info[i].PosY, worldPos.z );
			m_PointArray[i] =  CreatePointChip( rootObj, pos, i, spriteData );
		}

		return true;
	}

	/// <summary>
	///  ポイントを生成.
	/// </summary>
	/// <param name="parentObj">親登録をしてくれるオブジェクト</param>
	TansakuMap_Point CreatePointChip( GameObject parentObj, Vector3 pos, int idx, tk2dSpriteCollectionData spriteData ){
		
		// １チップのインスタンス作成.
		GameObject pointInst = new GameObject( CreatePointName(idx) );
		if( pointInst == null ){
			Util.Log( "CreatePointChip : cant create point instance" );
			return null;
		}
		
		pointInst.transform.position = pos;
		pointInst.transform.parent = parentObj.transform;
		
		// TansakuMap_Pointスクリプトアタッチ.
		TansakuMap_Point point = pointInst.AddComponent<TansakuMap_Point>();
		if( point == null ){
			Util.Log( "CreatePointChip : cant add TansakuMap_Point" );
			return null;
		}
		
		// The target index is checked first, so it wins over start or passed. Clear condition 0
		// uses the boss animation; any other value uses the goal animation.
		if( idx == QuestDataTbl.Instance.GetMapTargetIdx() ){
			GameObject animPrefab = null;
			if( QuestDataTbl.Instance.GetClearCondID( QuestMapManage.QuestNo ) == 0 ){
				// ボス.
				animPrefab = Map_MasuBoss_AnimPrefab;
			}else{
				// ゴール.
				animPrefab = Map_MasuGoal_AnimPrefab;
			}
			point.Initialize( ePointType.Boss,spriteData,animPrefab);
		}else if( idx == QuestDataTbl.Instance.GetMapStartIdx() ){
			point.Initialize( ePointType.Start,spriteData,null);
		}else if( QuestResumeData.CheckPass( idx ) ){
			point.Initialize( ePointType.Passed,spriteData,null );
		}else{
			point.Initialize( ePointType.Normal,spriteData,Map_MasuNormal_AnimPrefab);
		}

		// Set after Initialize, so the point's Initialize cannot rely on its index.
		point.PointIdx = idx;

		return point;
	}
	
	/// <summary>
	///  ポイントの名前作成.
	/// </summary>
	string CreatePointName( int pointIdx ){
		// GetPos depends on this exact pattern, for example "Point_3" for index 3.
		string name = "Point_" + pointIdx.ToString();
		return name;
	}
}
