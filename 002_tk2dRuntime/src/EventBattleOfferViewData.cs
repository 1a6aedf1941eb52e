/*
 * Holds one event's display period, title and summary, with its offers.
 */
using UnityEngine;

public class EventBattleOfferViewData
{
	public int					StartTime;		// 開始時間
	public int					EndTime;		// 終了時間
	public string				Title;			// タイトル
	public string				Summary;		// 説明
	public EventBattleOfferData[]	OfferData;	// 詳細

	public void Sort()
	{
		EventBattleOfferData tmpData;

		if(null == OfferData)	return;

		// Swaps each later entry that starts after the current one, so the list ends in descending
		// StartTime order: 100,300,200 becomes 300,200,100. Entries with equal times may change
		// order.
		for(int i = 0;i < OfferData.Length - 1;i++)
		{
			for(int j = i + 1;j < OfferData.Length;j++)
			{
				if(OfferData[i].StartTime < OfferData[j].StartTime){
					tmpData = OfferData[i];
					OfferData[i] = OfferData[j];
					OfferData[j] = tmpData;
				}
			}
		}
	}
}
