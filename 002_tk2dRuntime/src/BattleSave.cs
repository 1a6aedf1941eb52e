/*
 * Snapshots a running battle into PlayerPrefs and restores it. For both fighters, Save gathers
 * base and current status, skill cooldowns as fixed-point integers and 19 state timers, plus up to
 * four sub-characters of fighter 0. It serializes them as XML and stores two XOR-and-Base64
 * encoded copies under separate keys. Load decodes the BattleUICalcData copy with the key set
 * through loadKey, deserializes it and writes the values into the live fighters, which must
 * already exist.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Text;

public class BattleSave : MonoBehaviour
{
	//BattleMgrに持っておいても良いが、多すぎるので静的領域にしておく
	private static BattleSaveData s_SaveData;
	/// <summary>
	/// uint.MaxValue means no key has been set; Load then reports NotSaveFile.
	/// </summary>
	private static uint s_SaveKey = uint.MaxValue;
	private static uint s_LoadKey = uint.MaxValue;

	public static uint saveKey {set{s_SaveKey = value;}}
	public static uint loadKey {set{s_LoadKey = value;}}

	//===================================================================
	//	浮動小数点型と固定小数点型の変換
	//===================================================================
	public static int float2int(float a)
	{
		// Keeps four decimal places, truncated toward zero: 1.23456 becomes 12345, which int2float
		// turns back into 1.2345.
		return (int)(a*10000f);
	}
	public static float int2float(int a)
	{
		return a/10000f;
	}

	/// <summary>
	///	セーブ
	/// </summary>
	public static void Save()
	{
		//クエスト以外ではセーブできないのでリターン
		if(BattleSetting.isEventBattle==true)
		{
			return;
		}

		//---------------------------------------------------------------------
		// 最新のデータを取得する
		//---------------------------------------------------------------------
		s_SaveData = new BattleSaveData();
		s_SaveData.m_Chara = new CharaSaveData[2];
		for(int i=0; i<2; i++)
		{
			s_SaveData.m_Chara[i] = new CharaSaveData();
			CharaSaveData Data = s_SaveData.m_Chara[i];
			BattleChara Fgt = BattleCommon.Instance.GetFgt(i);
			Data.m_Base = new LogStatusData( Fgt.GetStatus().BaseStatusData );
			Data.m_Now = new LogStatusData( Fgt.GetStatus().NowStatusData );
			// Cooldown arrays are sized from each fighter's live input.
			Data.m_Input.m_CoolTime = new int[Fgt.GetBattleInput().coolTime.Length];
			Data.m_Input.m_CoolTimeMax = new int[Fgt.GetBattleInput().coolTimeMax.Length];
			for(int j=0; j<Fgt.GetBattleInput().coolTime.Length; j++)
			{
				Data.m_Input.m_CoolTime[j] 	  = BattleSave.float2int( Fgt.GetBattleInput().coolTime[j] );
				Data.m_Input.m_CoolTimeMax[j] = BattleSave.float2int( Fgt.GetBattleInput().coolTimeMax[j] );
			}
			Data.m_Input.m_GlobalCoolTime = BattleSave.float2int( Fgt.GetBattleInput().globalCoolTime );
			Data.m_Input.m_GlobalCoolTimeMax = BattleSave.float2int( Fgt.GetBattleInput().globalCoolTimeMax );
			// Timers are stored by enum index 0 to 18, and Load reads them back in the same order.
			for(int iType=0; iType<19; ++iType)
			{
				Fgt.GetStatus().GetStateTimer( (eStateTimerType)iType ).SaveData(ref Data.m_Timer[iType]);
			}
		}
		//---------------------------------------------------------------------
		// サブキャラについては片側しか保持しない
		//---------------------------------------------------------------------
		s_SaveData.m_SubChara = new CharaBaseSaveData[4];
		for(int i=0; i<4; i++)
		{
			// Sub-characters are read from fighter 0 only; an empty slot still gets an entry, so
			// the saved array always has four.
			BattleChara Fgt = BattleCommon.Instance.GetFgt(0);
			s_SaveData.m_SubChara[i] = new CharaBaseSaveData();
			if(Fgt.GetStatus().GetSubCharaData(i) == null) continue;
			s_SaveData.m_SubChara[i].m_Base = new LogStatusData( Fgt.GetStatus().GetSubCharaData(i).BaseStatusData );
			s_SaveData.m_SubChara[i].m_Now = new LogStatusData( Fgt.GetStatus().GetSubCharaData(i).NowStatusData );
		}
		XmlSerializer sz = new XmlSerializer(typeof(BattleSaveData));
		MemoryStream ms = new MemoryStream();
		XmlWriter xw = new XmlTextWriter(ms, Encoding.ASCII);
		sz.Serialize(xw, s_SaveData);

		//---------------------------------------------------------------------
		// セーブ
		//---------------------------------------------------------------------
		string str = System.Text.Encoding.ASCII.GetString(ms.GetBuffer(), 0, (int)ms.Length);
		// The XML text above is cut at ms.Length because GetBuffer can return a larger array. The
		// BattleUICalcData copy is encoded once with the save key; the BattleSaveData copy is
		// encoded twice with GameDefine.CommonRand.
		string CryptedStr_UI = Encode(str , s_SaveKey);
		string CryptedStr_PREFS = Encode(str , GameDefine.CommonRand);
		CryptedStr_PREFS = Encode(CryptedStr_PREFS , GameDefine.CommonRand);
		PlayerPrefs.SetString( "BattleSaveData" , CryptedStr_PREFS );
		PlayerPrefs.SetString( "BattleUICalcData" , CryptedStr_UI );
		PlayerPrefs.Save();
	}
	/// <summary>
	/// バトル中セーブファイルを削除する
	/// </summary>
	public static void DeleteSaveFile()
	{
		PlayerPrefs.SetString( "BattleSaveData" , string.Empty );
		PlayerPrefs.SetString( "BattleUICalcData" , string.Empty );
		PlayerPrefs.Save();
	}

	public enum eLoadState
	{
		NotSaveFile,
		SaveFileReadError,
		SaveFileReadOK,
	}
	public static eLoadState Load()
	{
		//クエスト時のみロード可能
		if(BattleSetting.isEventBattle==true) return eLoadState.NotSaveFile;
		if(BattleSetting.isTutorialBattle==true) return eLoadState.NotSaveFile;

		string Enc = PlayerPrefs.GetString( "BattleUICalcData" );
		// An empty entry, such as the one DeleteSaveFile leaves, or an unset load key counts as no
		// save.
		if(Enc == string.Empty || s_LoadKey == uint.MaxValue)
		{
			return eLoadState.NotSaveFile;
		}
		// Decode runs outside the try, so bad Base64 throws FormatException to the caller. Only
		// XmlException and InvalidOperationException become SaveFileReadError.
		string Dec = Decode(Enc , s_LoadKey);
		try
		{
			byte[] Bytes = UTF8Encoding.ASCII.GetBytes (Dec);

			XmlSerializer xs = new XmlSerializer(typeof(BattleSaveData));
			MemoryStream ms = new MemoryStream(Bytes);
			XmlReaderSettings settings = new XmlReaderSettings();
			// A DTD in the data makes the reader throw XmlException, which becomes
			// SaveFileReadError, and no external resources are resolved.
			settings.ProhibitDtd = true;
			settings.XmlResolver = null;
			s_SaveData = xs.Deserialize(XmlReader.Create(ms, settings)) as BattleSaveData;
		}
		catch(XmlException e)
		{
			Util.Log("Battle SaveData Error:"+e.Message);
			return eLoadState.SaveFileReadError;
		}
		catch(System.InvalidOperationException e)
		{
			Util.Log("Battle SaveData Error:"+e.Message);
			return eLoadState.SaveFileReadError;
		}

		for(int i=0; i<2; i++)
		{
			CharaSaveData Data = s_SaveData.m_Chara[i];
			BattleChara Fgt = BattleCommon.Instance.GetFgt(i);
			// Fighters 0 and 1 are restored in the same order that Save wrote them.
			Fgt.GetStatus().Load(Data.m_Now , Data.m_Base);
			Fgt.GetBattleInput().Load(Data.m_Input);
			for(int iType=0; iType<19; ++iType)
			{
				Fgt.GetStatus().GetStateTimer((eStateTimerType)iType).LoadData(Data.m_Timer[iType]);
			}
		}
		for(int i=0; i<4; i++)
		{
			BattleChara Fgt = BattleCommon.Instance.GetFgt(0);
			// A saved sub-character is applied only where fighter 0 currently has that slot.
			if(Fgt.GetStatus().GetSubCharaData(i) != null) Fgt.GetStatus().GetSubCharaData(i).Load(s_SaveData.m_SubChara[i].m_Now , s_SaveData.m_SubChara[i].m_Base);
		}

		return eLoadState.SaveFileReadOK;
	}

	public static string Encode(string Data, uint Key)
	{
		byte [] bytes = System.Text.Encoding.ASCII.GetBytes (Data);
		for(int i=0; i<bytes.Length; i++)
		{
			// Each byte is XORed with one byte of the key, lowest byte first: with key 0x11223344,
			// byte 0 uses 0x44, byte 1 uses 0x33, byte 3 uses 0x11, and byte 4 starts again at
			// 0x44.
			bytes[i] ^= (byte)(Key >> (i%4*8) & 0xff);
			if(4<=i)
			{
				// From byte 4 on, each result is also XORed with the already encoded byte four
				// places back, chaining the output.
				bytes[i] ^= bytes[i-4];
			}
		}
		string Crypted = System.Convert.ToBase64String (bytes);
		return Crypted;
	}

	public static string Decode(string Data, uint Key)
	{
		byte [] bytes = System.Convert.FromBase64String (Data);
		// Runs backward so that bytes[i-4] is still encoded when it is used, undoing the chain
		// before removing the key byte.
		for(int i=bytes.Length-1; 0<=i; i--)
		{
			if(4<=i)
			{
				bytes[i] ^= bytes[i-4];
			}
			bytes[i] ^= (byte)(Key >> (i%4*8) & 0xff);
		}
		string Decoded = System.Text.Encoding.ASCII.GetString (bytes);
		return Decoded;
	}
}
