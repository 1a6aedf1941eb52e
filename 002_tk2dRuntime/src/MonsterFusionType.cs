/*
 * Field-only data holders for monster fusion: MonsterFusionParam carries the rates, caps and
 * per-rarity values for experience gain and max-level increases, and FusionExpUpResult carries an
 * outcome with its level and stat values.
 */
using System;

public class MonsterFusionParam
{
	public int ID;
	public int Version;
	public int Enable;
	/// <summary>
	/// Start and End are kept as strings; nothing here parses them.
	/// </summary>
	public string Start;
	public string End;
	public double ExpUpRate;
	public double ExpUpGoldRate;
	public double ExpUpLevelBonusBase;
	public double ExpUpLevelBonusAdd;
	public double ExpUpTypeBonus;
	public int MaxFusionNum;
	public int ExpUpRarityC;
	public int ExpUpRarityUC;
	public int ExpUpRarityR;
	public int ExpUpRaritySR;
	public int ExpUpRarityL;
	public int ExpUpGoldRarityC;
	public int ExpUpGoldRarityUC;
	public int ExpUpGoldRarityR;
	public int ExpUpGoldRaritySR;
	public int ExpUpGoldRarityL;
	public double MaxLevelUpRate;
	public double MaxLevelUpGoldRate;
	public int MaxLevelUpCap;
	public double MaxLevelUpGoldAdd;
	public int MaxLevelUpRarityC;
	public int MaxLevelUpRarityUC;
	public int MaxLevelUpRarityR;
	public int MaxLevelUpRaritySR;
	public int MaxLevelUpRarityL;
	public int MaxLevelUpGoldRarityC;
	public int MaxLevelUpGoldRarityUC;
	public int MaxLevelUpGoldRarityR;
	public int MaxLevelUpGoldRaritySR;
	public int MaxLevelUpGoldRarityL;
}

public class FusionExpUpResult
{
	public bool Success;
	public bool Check;
	public int Code;
	public int Level;
	public int LevelUp;
	public int HP;
	public int Attack;
	public int Guard;
	public int Critical;
	public int Speed;
}
