/*
 * Builds the clear-condition text for a quest by looking up its area name and clear-condition ID
 * in QuestDataTbl and filling a localized format string. GetText also passes the reward from
 * TansakuUtil.CalcQuestReward as the second format argument; GetTextLight passes only the area
 * name.
 */
using UnityEngine;

public class QuestClearConditionTextTbl
{
    public static string GetText( int questId, int questDifficulty )
    {
        string areaName = QuestDataTbl.Instance.GetAreaName( questId );
        int rewardPoint = TansakuUtil.CalcQuestReward( questId, questDifficulty );
        
        // Only ID 1 selects the goal text; every other value, including the -1 returned for an
        // unknown quest, falls through to the boss text.
        if( QuestDataTbl.Instance.GetClearCondID( questId ) == 1 )
        {
            return string.Format(AllText.GetString(AllText.QuestConditionInfoGoal), areaName, rewardPoint);
        }
        else
        {
            return string.Format(AllText.GetString(AllText.QuestConditionInfoBoss), areaName, rewardPoint);
        }
    }

    public static string GetTextLight( int questId )
    {
        string areaName = QuestDataTbl.Instance.GetAreaName( questId );
        
        if( QuestDataTbl.Instance.GetClearCondID( questId ) == 1 )
        {
            return string.Format(AllText.GetString(AllText.QuestConditionInfoLiteGoal), areaName);
        }
        else
        {
            return string.Format(AllText.GetString(AllText.QuestConditionInfoLiteBoss), areaName);
        }
    }
}
