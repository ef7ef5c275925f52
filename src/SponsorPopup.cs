/*
 * Popup that grants a random car after a rewarded ad. If the ad succeeds and MRUser still allows a
 * sponsor reward, onClickAd picks a car from one of two parallel Ids/Rates tables, chosen by
 * player level. It then shows a reward popup, adds the car and updates its garage slot, and
 * finally counts the quest and saves the sponsor time.
 */
using System;
using UnityEngine;

public class SponsorPopup : PopupUI
{
    public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "sponsor_title");
        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    public void onClickAd()
    {
        UI_Singleton<AdvertisementManager>.Instance.ShowRewardBasedVideo(4, (success) => 
        {
            if (success && DH_Singleton<MRUser>.Instance.ValidSponsor())
            {
                DH_Singleton<RecordManager>.Instance.Add(RecordType.WatchAD, 1);

                int[] Ids = null;
                float[] Rates = null;
                // Level 11 and above draw from the high tables; lower levels draw from the low
                // tables.
                if (DH_Singleton<MRUser>.Instance.Level >= 11)
                {
                    Rates = ConfigTable.SponsorHighDropCarRates;
                    Ids = ConfigTable.SponsorHighDropCarIds;
                }
                else
                {
                    Rates = ConfigTable.SponsorLowDropCarRates;
                    Ids = ConfigTable.SponsorLowDropCarIds;
                }

                // Each rate is that entry's own probability: rand is compared to it and, if not
                // below, reduced by it. For example, with rates 0.5, 0.3, 0.2 and rand 0.65, the
                // first check fails and rand drops to 0.15. That is below 0.3, so index 1 is
                // picked. If the rates add up to less than 1, a high rand picks nothing and
                // nothing is granted or saved.
                float rand = UnityEngine.Random.value;

                for (int i = 0; i < Rates.Length; i++)
                {
                    if (rand < Rates[i])
                    {
                        CarData carData = CarTable.GetData(Ids[i]);

                        // If the id has no car data, no popup or car is given, but the quest count
                        // and the sponsor time below are still recorded.
                        if (carData)
                        {
                            RewardPopupData data = new RewardPopupData(LangPack.Get("SponsorRewardDesc"), carData);
                            PopupUI ui = PopupUI.ShowPopup(PopupType.RewardPopup, data);
                            
                            // Destroying the reward popup also closes this sponsor popup.
                            ui.onDestoryCallback = () => {

                                HideUI();
                            };

                            Car car = DH_Singleton<CarManager>.Instance.AddCar(carData.id);

                            if(car)
                            {
                                // The new car is placed into its matching garage slot and the
                                // slot's appear effect plays; this is skipped if the slot lookup
                                // returns nothing.
                                CarSlot carSlot = UI_Singleton<GarageUI>.Instance.GetCarSlot(car.Data.Type, car.Data.TeamID, car.SlotIndex);

                                if(carSlot)
                                {
                                    carSlot.SetCar(car);
                                    carSlot.AnimationAppearCarEffect();
                                }
                            }
                        }

                        DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.RewardSponsor, 1);
                        DH_Singleton<MRUser>.Instance.SaveSponsorTime();

                        break;
                    }
                    else
                    {
                        rand -= Rates[i];
                    }
                }
            }
        });
    }
}
