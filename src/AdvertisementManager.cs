using UnityEngine;
using System;

public class AdvertisementManager : UI_Singleton<AdvertisementManager>
{
	// plays the rewarded video of AdvertisementTable id; callback(true) once it was watched to the end
	public void ShowRewardBasedVideo(int id, Action<bool> callback)
	{
		AdvertisementData data = AdvertisementTable.GetData (id);
		if (!data) {
			if (callback != null)
				callback (false);
			return;
		}

		MRUtil.isShowAd = true;
		AdNetwork.RewardedVideo.Show (data.UnitID, (bool success) => {
			MRUtil.isShowAd = false;
			if (callback != null)
				callback (success);
		});
	}
}
