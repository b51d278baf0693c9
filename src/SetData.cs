/*
 * Drives one row of the settings screen, picked by DataType. OnEnable and every Click end in
 * Check, which copies the current SetCtrl value onto the Tick object. Simple flags flip at once.
 * ThreeCard, VegasMode and VegasTotal only set up the confirmation dialog through MakeSureCtrl.Set
 * and open it. The flip, closing the settings screen and a fresh deal all happen later, inside the
 * confirm callback.
 */
using UnityEngine;
using DG.Tweening;

public class SetData : MonoBehaviour
{
	#region 字段
	public SetCtrl.SetData DataType;
	public GameObject Tick, Hide;
	#endregion
	#region unity

	void OnEnable()
	{
		Check();
	}

	#endregion
	void Check()
	{
		switch(DataType)
		{
		case SetCtrl.SetData.NoAdv: Show(SetCtrl.NoAdv); break;
		case SetCtrl.SetData.ThreeCard: Show(SetCtrl.ThreeCard); break;
		case SetCtrl.SetData.VegasMode: 
			Show(SetCtrl.VegasMode); 
			// Besides the tick, Hide is active exactly while Vegas mode is on.
			Hide.SetActive(SetCtrl.VegasMode); 
			break;
		case SetCtrl.SetData.VegasTotal: Show(SetCtrl.VegasTotal); break;
		case SetCtrl.SetData.TimeMode: Show(SetCtrl.TimeMode); break;
		case SetCtrl.SetData.LeftHand: Show(SetCtrl.LeftHand); break;
		case SetCtrl.SetData.Music: Show(SetCtrl.Music); break;
		case SetCtrl.SetData.LanaguageID: Show(SetCtrl.LanaguageID); break;
		case SetCtrl.SetData.ShowTip: Show(SetCtrl.ShowTip); break;
		case SetCtrl.SetData.Push: Show(SetCtrl.Push); break;
		}
	}
	#region UI监听
	void Show(bool _switch)
	{
		Tick.SetActive(_switch);
	}
	void Show(int _id)
	{
	}
	public void Click()
	{
		switch(DataType)
		{
		case SetCtrl.SetData.NoAdv:
			LORMEMEX.Event("button_no_ads");
			SetCtrl.NoAdv = !SetCtrl.NoAdv;
			break;

		case SetCtrl.SetData.ThreeCard:
			LORMEMEX.Event("button_three_cards");
			// Check at the end of Click runs before this callback can fire, so the tick shows the
			// old value until the row is enabled again.
			MakeSureCtrl.Set(delegate{
				LORMEMEX.Event("NEW_game");
				SetCtrl.ThreeCard = !SetCtrl.ThreeCard;
				SceneManager.instance.CloseScene(SceneManager.SceneName.Set);
				GameCtrl.Bo_EasyGroup = true;
				GameCtrl.instance.DealCards(GameCtrl.GameTypeID, -1);
			}, delegate {
				LORMEMEX.Event("Continue_this_Council");
            });
			SceneManager.instance.OpenScene(SceneManager.SceneName.MakeSure);
			break;
		case SetCtrl.SetData.VegasMode:
			LORMEMEX.Event("button_vagas");
			MakeSureCtrl.Set(delegate{
				LORMEMEX.Event("vagas_NEW_game");
				SetCtrl.VegasMode = !SetCtrl.VegasMode;
				SceneManager.instance.CloseScene(SceneManager.SceneName.Set);
				GameCtrl.Bo_EasyGroup = true;
				GameCtrl.instance.DealCards(GameCtrl.GameTypeID, -1);
			}, delegate{
				LORMEMEX.Event("vagas_Continue_this_Council");
			});
			SceneManager.instance.OpenScene(SceneManager.SceneName.MakeSure);
			break;
		case SetCtrl.SetData.VegasTotal:
			// Accumulated Vegas scoring can be toggled only while Vegas mode is on; otherwise the
			// click just re-runs Check. The cancel action passed to the dialog is null.
			if(SetCtrl.VegasMode)
			{
				LORMEMEX.Event("button_vagas_Accumulative");
				MakeSureCtrl.Set(delegate{
                    SetCtrl.VegasTotal = !SetCtrl.VegasTotal;
                    SceneManager.instance.CloseScene(SceneManager.SceneName.Set);
                    GameCtrl.Bo_EasyGroup = true;
                    GameCtrl.instance.DealCards(GameCtrl.GameTypeID, -1);
				}, null);
				SceneManager.instance.OpenScene(SceneManager.SceneName.MakeSure);
			}
			break;
		case SetCtrl.SetData.TimeMode:
			LORMEMEX.Event("button_time");
			SetCtrl.TimeMode = !SetCtrl.TimeMode;
			break;

		case SetCtrl.SetData.LeftHand: 
			LORMEMEX.Event("button_left_hand");
			SetCtrl.LeftHand = !SetCtrl.LeftHand; 
			break;

		case SetCtrl.SetData.Music: 
			LORMEMEX.Event("button_music");
			SetCtrl.Music = !SetCtrl.Music; 
			break;
		case SetCtrl.SetData.LanaguageID:
			print(SetCtrl.LanaguageID);
			break;
		case SetCtrl.SetData.ShowTip:
			LORMEMEX.Event("button_auto_prompt");
			SetCtrl.ShowTip = !SetCtrl.ShowTip; 
			break;
		// Push flips without logging an event.
		case SetCtrl.SetData.Push: SetCtrl.Push = !SetCtrl.Push; break;
		}
		// Re-syncs the tick with the flag just flipped; for the confirmed cases the value is still
		// unchanged at this point.
		Check();
	}
	#endregion
}
