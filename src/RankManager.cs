/*
 * Converts experience points into ranks. It assumes ranks are listed with xp thresholds in
 * ascending order, and it reports progress toward the next rank using the saved XP.
 */
using UnityEngine;

public class RankManager : MonoBehaviour {

	[System.Serializable]
	public class Rank{
		public string name;
		public int xp;
		public Sprite icon;
		public string[] saveKeysOfUnlockedItems; //some weapon name, some upgrade name
	}

	public Rank[] ranks;
	public static RankManager instance;

	void Awake () {
		instance=this;
	}

	/// <summary>
	/// Counts the thresholds reached and stops at the first one that is not. With thresholds of 0,
	/// 100 and 300, an xp of 150 gives 2.
	/// </summary>
	public int getRankNumber(int xp){
		int r=0;
		foreach(Rank rank in ranks) {
			if(xp>=rank.xp){r+=1;}
			else{//not reached
				return r;
			}
		}
		return r;
	}

	/// <summary>
	/// Expects a level of at least 1, as returned by getRankNumber. At level 2 with thresholds of
	/// 100 and 300, an XP of 150 gives 50/200 = 0.25. At the top rank it returns 1.
	/// </summary>
	public float nextRankProgress(int currentRankLevel){
		if(currentRankLevel>=ranks.Length){return 1;}
		int xp = Saver.getXP();

		int lowerRankLimit=ranks[currentRankLevel-1].xp;
		int upperRankLimit=ranks[currentRankLevel].xp;

		float percentageProgress=(float)(xp-lowerRankLimit)/(upperRankLimit-lowerRankLimit);
		print("percentage "+percentageProgress+" = "+(xp-lowerRankLimit)+" / "+(upperRankLimit-lowerRankLimit));
		return percentageProgress;
	}

	/// <summary>
	/// Falls back to the first rank even when xp is below its threshold.
	/// </summary>
	public Rank getRank(int xp){
		Rank rankPossessedByPlayer = ranks[0];
		foreach(Rank rank in ranks) {
			if(xp>=rank.xp){rankPossessedByPlayer=rank;}
			else{//not reached
				return rankPossessedByPlayer;
			}
		}
		return rankPossessedByPlayer;
	}

}
