/*
 * Drives the shop's top window, which offers five paid actions: refilling stamina and raising the
 * capacity of tanks, tank parts, characters and repair slots. SetData fills the header, starts the
 * tutorial if it is pending and can play a greeting voice. Each action follows the same chain: the
 * button handler reads ShopScene's m_ShopInitData and shows either a "limit reached" notice or a
 * yes/no confirmation. The confirmation callback rechecks the limit and the real_money balance
 * from FrontMenu, then starts a coroutine. That coroutine sends the ShopScene request, waits for
 * it and, on success, shows an OK dialog and plays a voice. Three cached dialog fields are shared
 * by all actions and rebuilt only when null.
 */
using UnityEngine;
using System.Collections;

/**
 * ショップTOPコントローラー.
 */
public class ShopTopController : AppWindowBase, IWindowController
{
	//-------------------------------------------------------------
	// Member
	//-------------------------------------------------------------
	private AppDialog m_DialogM1;				//!< OKダイアログ.
	/// <summary>
	/// Yes/no confirmation shared by all five purchase flows. OpenDialogM2 creates it on first use;
	/// later opens reuse it and overwrite its text and callback.
	/// </summary>
	private AppDialog m_DialogM2;				//!< YesNoダイアログ.
	/// <summary>
	/// Kept separate from m_DialogM2 because the shortage dialog is opened from inside m_DialogM2's
	/// own button callback. A separate instance means that reopen does not overwrite the content
	/// and handler of the dialog whose callback is still running.
	/// </summary>
	private AppDialog m_NotEnoughPanzerSoul;	//!< パンツァーソウル不足ダイアログ.

	//-------------------------------------------------------------
	// IWindowController
	//-------------------------------------------------------------
	/**
	* 有効化.
	*/
	public void Enable()
	{
		// ボタン等を考えてactiveを使用する.
		this.gameObject.SetActive(true);
	}

	/**
	 * 無効化.
	 */
	public void Disable()
	{
		// ボタン等を考えてactiveを使用する.
		this.gameObject.SetActive(false);
	}

	/**
	 * TOPデータのセット.
	 */
	public void SetData()
	{
		// m_MenuData is dereferenced without a null check, so the base class must have it assigned
		// before SetData is called.
		base.m_MenuData.text = DrariLia.TextData.GetText("Shop",100010);	//!< UI上部のメニュー名.

		/// 設定.
		this.SettingMenu();

		// チュートリアルチェック.
		if (AppUtil.IsNeedTutorial(102))	// ショップTOP.
		{
			// SetData moves on to the voice step as soon as PlayTutorial returns. It passes the
			// same tutorial ID that IsNeedTutorial was asked about.
			this.PlayTutorial(102, "shop_top");
		}

		// 音声再生.
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;
		// The result of the as-cast is used directly, so SetData expects the current scene to be a
		// ShopScene. The greeting plays only when m_PlayTopVoice is set in the scene parameters.
		if (scene.m_SceneParam.m_PlayTopVoice)
		{
			if(scene.m_SceneParam.m_TopVoice != null)
			{
				// Plays the eShopTop voice type. The purchase coroutines pass the same remaining
				// arguments with eShopAction.
				scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopTop, -1,true,1.0f);
			}
		}
	}

	//---------------------------------------
	// Light
	//---------------------------------------
	/**
	 * バレット購入ボタン押下.
	 */
	public void OnClickButton_ChargeBullet()
	{
		// Every value shown in these dialogs is whatever m_ShopInitData holds at click time.
		// Nothing here reloads it.
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

		//------------------------------------
		// バレット回復設定.
		//------------------------------------
		int stamina = scene.m_ServerData.m_ShopInitData.user_data.stamina;
		// The full check uses >=: stamina 30 of 30 shows the "cannot refill" notice, while 12 of
		// 30 goes on to the confirmation.
		int staminaMax = scene.m_ServerData.m_ShopInitData.user_data.stamina_max;

		// The refill price is the only argument passed to CMNUtil.StrFormat for the confirmation
		// message. A price of 5 is inserted as the string "5".
		int addBalletCost = scene.m_ServerData.m_ShopInitData.stamina_vmoney_value;

		//------------------------------------
		// ダイアログの生成 / OPEN.
		//------------------------------------
		// 満タンなので回復不可.
		if(stamina >= staminaMax)
		{
			// The result is stored back so that the single OK dialog created here is reused by
			// every later notice in this controller.
			m_DialogM1 = OpenDialogM
			(
				m_DialogM1,
				DrariLia.TextData.GetText("Shop",100100),	// タイトル.
				DrariLia.TextData.GetText("Shop",100130),	// 文1.
				string.Empty,	// 文2.
				string.Empty,	// 文3.
				DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
				null			// 処理.
			);
			// Returning here means a full stamina bar never reaches the confirmation, so no
			// request can be sent.
			return;
		}

		// yesNo.
		m_DialogM2 = OpenDialogM2
		(
			m_DialogM2,
			DrariLia.TextData.GetText("Shop",100100),													// タイトル.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100110),new string[]{addBalletCost.ToString()}),		// 文1.
			string.Empty,	// 文2.
			string.Empty,	// 文3.
			OnClickButton_ChargeBullet_Action	// 処理.
		);
	}
	// 購入アクション処理.
	void OnClickButton_ChargeBullet_Action(int result)
	{
		// はい.
		if(result == 1)
		{
			// シーン取得.
			ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;
			// The price is read again when Yes is pressed rather than captured at click time. The
			// balance check therefore uses the value m_ShopInitData holds at confirmation.
			int addBalletCost = scene.m_ServerData.m_ShopInitData.stamina_vmoney_value;

			// パンツァーソウルチェック.
			if(addBalletCost > FrontMenu.GetUserParam().real_money)
			{
				// The comparison is strict: with a price of 5, a balance of 5 passes and the
				// request is sent, while a balance of 4 opens the shortage dialog.
				this.OpenNotEnoughPanzerSoul();	// パンツァーソウル不足.
				// Returning before StartCoroutine means no refill request is made when the balance
				// is short.
				return;
			}

			//------------------------------------
			// バレット回復リクエスト.
			//------------------------------------
			StartCoroutine(this.yieldRequestShopUserRecoverStamina());
		}
		// いいえ.
		else
		{
		}
	}
	// パンツァーソウル不足表示.
	void OpenNotEnoughPanzerSoul()
	{
		// All four capacity flows and the stamina flow route a short balance through this one
		// helper. They therefore share the same cached instance and the same Yes handler.
		m_NotEnoughPanzerSoul = OpenDialogM2
		(
			m_NotEnoughPanzerSoul,
			DrariLia.TextData.GetText("Shop",100710),	// タイトル.
			DrariLia.TextData.GetText("Shop",100711),	// 不足しております.
			string.Empty,	// 文2.
			string.Empty,	// 文3.
			this.OnClickButton_NotEnoughPanzerSoul	// 処理.
		);
	}
	// パンツァーソウル不足アクション処理.
	void OnClickButton_NotEnoughPanzerSoul(int result)
	{
		// はい.
		if(result == 1)
		{
			// 「ソウル配布画面」へ遷移する.
			AppScene scene = DrariLia.SceneBase.Instance as AppScene;
			// Uses the same call and the same arguments as OnClickButton_PanzerSoul, so Yes here
			// is equivalent to pressing that button.
			scene.OpenMenuAnimWait(1, true, true);	// ソウル配付画面.
		}
		// いいえ.
		else
		{
		}
	}
	/**
	 * バレット回復リクエスト.
	 */
	IEnumerator yieldRequestShopUserRecoverStamina()
	{
		// シーン取得.
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;
		// If the current scene is not a ShopScene, the coroutine ends at once without sending
		// anything or opening a dialog.
		if(scene != null)
		{
			// リクエスト.
			scene.RequestShopUserRecoverStamina();

			// 通信が終わるまで待つ.
			yield return StartCoroutine(scene.RequestWait());

			// 結果.
			if(scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess == true)
			{
				// 「バレットを回復しました」.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100100),	// タイトル.
					DrariLia.TextData.GetText("Shop",100120),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン観覧.
					null			// 処理.
				);

				// 音声再生.
				if (scene.m_SceneParam.m_TopVoice != null)
				{
					// Both voice objects are checked before playback. A missing voice setup only
					// skips the sound; the success dialog is already open.
					if(scene.m_SceneParam.m_TopVoice.voice_list != null)
					{
						// Success voice. The three capacity coroutines play the same eShopAction
						// call. A failed or null response shows nothing from this coroutine.
						scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1,true,1.0f);
					}
				}
			}
		}
	}

	//---------------------------------------
	// Light
	//---------------------------------------
	/**
	 * パンツァー枠拡張ボタン押下.
	 */
	public void OnClickButton_PanzerEx()
	{
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

		//------------------------------------
		// 設定.
		//------------------------------------
		int tank_num_max = scene.m_ServerData.m_ShopInitData.tank_manage.tank_num_max;			// パンツァーキャパ.
		// The ceiling is compared with the current capacity alone, not with capacity plus the
		// step. A purchase is offered whenever capacity is below it.
		int tank_extend_max = scene.m_ServerData.m_ShopInitData.tank_extend_max;				// パンツァーキャパ拡張数MAX.
		// This is the amount one purchase adds. It appears in the first confirmation line and
		// builds maxNum. For example, capacity 100 with step 5 shows "100" and "105" on the second
		// line.
		int tank_extend_num = scene.m_ServerData.m_ShopInitData.tank_extend_num;				// パンツァーキャパ拡張数.
		// This price is later compared with real_money in the confirmation handler.
		int tank_extend_vmoney_value = scene.m_ServerData.m_ShopInitData.tank_extend_vmoney_value;	// パンツァーキャパ拡張ソウル数.

		// MAX値の設定.
		string maxNum = (tank_num_max + tank_extend_num).ToString();

		//------------------------------------
		// ダイアログの生成 / OPEN.
		//------------------------------------
		// 拡張MAXなら拡張不可.
		if(tank_num_max >= tank_extend_max)
		{
			// Reached when capacity has met or passed the ceiling, e.g. capacity 200 with a
			// ceiling of 200. Only the OK notice appears.
			m_DialogM1 = OpenDialogM
			(
				m_DialogM1,
				DrariLia.TextData.GetText("Shop",100200),	// タイトル.
				DrariLia.TextData.GetText("Shop",100240),	// 文1.
				string.Empty,	// 文2.
				string.Empty,	// 文3.
				DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
				null			// 処理.
			);
			// Returning here prevents the confirmation, so no tank request can follow.
			return;
		}

		// yesNo.
		m_DialogM2 = OpenDialogM2
		(
			m_DialogM2,
			DrariLia.TextData.GetText("Shop",100200),													// タイトル.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100210),new string[]{tank_extend_vmoney_value.ToString(),tank_extend_num.ToString()}),		// 文1.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100220),new string[]{tank_num_max.ToString(),maxNum}),							// 文2.
			DrariLia.TextData.GetText("Shop",100700),	// 確認.
			OnClickButton_PanzerEx_Action				// 処理.
		);
	}
	// 購入アクション処理.
	void OnClickButton_PanzerEx_Action(int result)
	{
		// はい.
		if(result == 1)
		{
			// シーン取得.
			ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

			//------------------------------------
			// 設定.
			//------------------------------------
			int tank_num_max = scene.m_ServerData.m_ShopInitData.tank_manage.tank_num_max;			// パンツァーキャパ.
			// The step is not re-read here because the confirmation handler only needs the ceiling
			// and the price.
			int tank_extend_max = scene.m_ServerData.m_ShopInitData.tank_extend_max;				// パンツァーキャパ拡張数MAX.
			// The price is re-read at confirmation time, as in the stamina flow.
			int tank_extend_vmoney_value = scene.m_ServerData.m_ShopInitData.tank_extend_vmoney_value;	// パンツァーキャパ拡張ソウル数.

			//------------------------------------
			// ダイアログの生成 / OPEN.
			//------------------------------------
			// 拡張MAXなら拡張不可.
			if(tank_num_max >= tank_extend_max)
			{
				// The ceiling check is repeated on Yes. If m_ShopInitData now shows capacity at
				// the ceiling, the same notice appears instead of a request.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100200),	// タイトル.
					DrariLia.TextData.GetText("Shop",100240),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
					null			// 処理.
				);
				// This return keeps the balance check and the request from running once the
				// ceiling is reached.
				return;
			}

			// パンツァーソウルチェック.
			if(tank_extend_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				// A balance equal to the price passes; only a smaller balance opens the shortage
				// dialog.
				this.OpenNotEnoughPanzerSoul();	// パンツァーソウル不足.
				// No tank request is sent when this return is taken.
				return;
			}

			//------------------------------------
			// パンツァー枠拡張リクエスト.
			//------------------------------------
			StartCoroutine(this.yieldRequestShopExtendTankInventory());
		}
		// いいえ.
		else
		{
		}
	}
	/**
	 * パンツァー枠拡張リクエスト.
	 */
	IEnumerator yieldRequestShopExtendTankInventory()
	{
		// シーン取得.
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;
		// A non-ShopScene makes the coroutine finish without a request.
		if(scene != null)
		{
			// リクエスト.
			scene.RequestShopExtendTankInventory();

			// 通信が終わるまで待つ.
			yield return StartCoroutine(scene.RequestWait());

			// 結果.
			if(scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess == true)
			{
				// 「パンツァー枠を拡張しました」.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100200),	// タイトル.
					DrariLia.TextData.GetText("Shop",100230),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン観覧.
					null			// 処理.
				);

				// メニュー音声の再生.
				if (scene.m_SceneParam.m_TopVoice != null)
				{
					// A success dialog is shown even when the voice setup is missing; only the
					// sound is skipped.
					if(scene.m_SceneParam.m_TopVoice.voice_list != null)
					{
						// Same success voice as the other purchase coroutines.
						scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1,true,1.0f);
					}
				}
			}
		}
	}

	//---------------------------------------
	// Light
	//---------------------------------------
	/**
	 * パンツァーパーツ拡張ボタン押下.
	 */
	public void OnClickButton_PanzerPartsEx()
	{
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

		//------------------------------------
		// 設定.
		//------------------------------------
		int parts_num_max = scene.m_ServerData.m_ShopInitData.tank_manage.parts_num_max;			// パンツァーパーツキャパ.
		// This ceiling is compared with parts_num_max alone, in the same way as the tank flow.
		int parts_extend_max = scene.m_ServerData.m_ShopInitData.tank_parts_extend_max;				// パンツァーパーツキャパ拡張数MAX.
		// Added by one purchase. For example, 300 parts slots with a step of 10 show "300" and
		// "310".
		int parts_extend_num = scene.m_ServerData.m_ShopInitData.tank_parts_extend_num;				// パンツァーパーツキャパ拡張数.
		// The price is checked against real_money only after Yes is pressed.
		int parts_extend_vmoney_value = scene.m_ServerData.m_ShopInitData.tank_parts_extend_vmoney_value;	// パンツァーパーツキャパ拡張ソウル数.

		// MAX値の設定.
		string maxNum = (parts_num_max + parts_extend_num).ToString();

		//------------------------------------
		// ダイアログの生成 / OPEN.
		//------------------------------------
		// 拡張MAXなら拡張不可.
		if(parts_num_max >= parts_extend_max)
		{
			// The parts notice uses its own text keys but reuses the shared m_DialogM1 instance.
			m_DialogM1 = OpenDialogM
			(
				m_DialogM1,
				DrariLia.TextData.GetText("Shop",100800),	// タイトル.
				DrariLia.TextData.GetText("Shop",100840),	// 文1.
				string.Empty,	// 文2.
				string.Empty,	// 文3.
				DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
				null			// 処理.
			);
			// Returning stops the flow before any confirmation.
			return;
		}

		// yesNo.
		m_DialogM2 = OpenDialogM2
		(
			m_DialogM2,
			DrariLia.TextData.GetText("Shop",100800),													// タイトル.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100810),new string[]{parts_extend_vmoney_value.ToString(),parts_extend_num.ToString()}),		// 文1.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100820),new string[]{parts_num_max.ToString(),maxNum}),								// 文2.
			DrariLia.TextData.GetText("Shop",100700),	// 確認.
			OnClickButton_PanzerPartsEx_Action			// 処理.
		);
	}
	// 購入アクション処理.
	void OnClickButton_PanzerPartsEx_Action(int result)
	{
		// はい.
		if(result == 1)
		{
			// シーン取得.
			ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

			//------------------------------------
			// 設定.
			//------------------------------------
			int parts_num_max = scene.m_ServerData.m_ShopInitData.tank_manage.parts_num_max;			// パンツァーパーツキャパ.
			// The ceiling is re-read on Yes so the check reflects the current m_ShopInitData.
			int parts_extend_max = scene.m_ServerData.m_ShopInitData.tank_parts_extend_max;				// パンツァーパーツキャパ拡張数MAX.
			// A price greater than real_money diverts to the shortage dialog.
			int parts_extend_vmoney_value = scene.m_ServerData.m_ShopInitData.tank_parts_extend_vmoney_value;	// パンツァーパーツキャパ拡張ソウル数.

			//------------------------------------
			// ダイアログの生成 / OPEN.
			//------------------------------------
			// 拡張MAXなら拡張不可.
			if(parts_num_max >= parts_extend_max)
			{
				// This repeats the click-time ceiling notice if capacity has reached the ceiling
				// by confirmation.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100800),	// タイトル.
					DrariLia.TextData.GetText("Shop",100840),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
					null			// 処理.
				);
				// No parts request is sent past this return.
				return;
			}

			// パンツァーソウルチェック.
			if(parts_extend_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				// Opens the shared shortage dialog, whose Yes navigates to the currency screen.
				this.OpenNotEnoughPanzerSoul();	// パンツァーソウル不足.
				// Returning skips the parts request coroutine.
				return;
			}

			//------------------------------------
			// パンツァーパーツ枠拡張リクエスト.
			//------------------------------------
			StartCoroutine(this.yieldRequestShopExtendTankPartsInventory());
		}
		// いいえ.
		else
		{
		}
	}
	/**
	 * パンツァーパーツ枠拡張リクエスト.
	 */
	IEnumerator yieldRequestShopExtendTankPartsInventory()
	{
		// シーン取得.
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;
		// Ends without action if the scene is not a ShopScene.
		if(scene != null)
		{
			// リクエスト.
			scene.RequestShopExtendTankPartsInventory();

			// 通信が終わるまで待つ.
			yield return StartCoroutine(scene.RequestWait());

			// 結果.
			if(scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess == true)
			{
				// 「パンツァーパーツ枠を拡張しました」.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100800),	// タイトル.
					DrariLia.TextData.GetText("Shop",100830),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン観覧.
					null			// 処理.
				);

				// メニュー音声の再生.
				if (scene.m_SceneParam.m_TopVoice != null)
				{
					// The voice plays only when both m_TopVoice and voice_list exist.
					if(scene.m_SceneParam.m_TopVoice.voice_list != null)
					{
						// Same success voice as the other flows.
						scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1,true,1.0f);
					}
				}
			}
		}
	}

	//---------------------------------------
	// Light
	//---------------------------------------
	/**
	 * キャラクター枠拡張ボタン押下.
	 */
	public void OnClickButton_CharacterEx()
	{
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

		//------------------------------------
		// 設定.
		//------------------------------------
		int card_num_max = scene.m_ServerData.m_ShopInitData.card_manage.card_num_max;			// キャラクターキャパ.
		// Compared with card_num_max alone; the step is not added before the comparison.
		int card_extend_max = scene.m_ServerData.m_ShopInitData.card_extend_max;				// キャラクターキャパ拡張数MAX.
		// One purchase adds this many slots. For example, 150 with a step of 5 shows "150" and
		// "155".
		int card_extend_num = scene.m_ServerData.m_ShopInitData.card_extend_num;				// キャラクターキャパ拡張数.
		// The price is compared with real_money only in the confirmation handler.
		int card_extend_vmoney_value = scene.m_ServerData.m_ShopInitData.card_extend_vmoney_value;	// キャラクターキャパ拡張ソウル数.

		// MAX値の設定.
		string maxNum = (card_num_max + card_extend_num).ToString();

		//------------------------------------
		// ダイアログの生成 / OPEN.
		//------------------------------------
		// 拡張MAXなら拡張不可.
		if(card_num_max >= card_extend_max)
		{
			// The character-capacity notice reuses the shared OK dialog.
			m_DialogM1 = OpenDialogM
			(
				m_DialogM1,
				DrariLia.TextData.GetText("Shop",100300),	// タイトル.
				DrariLia.TextData.GetText("Shop",100340),	// 文1.
				string.Empty,	// 文2.
				string.Empty,	// 文3.
				DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
				null			// 処理.
			);
			// Returning here means no confirmation is shown.
			return;
		}

		// yesNo.
		m_DialogM2 = OpenDialogM2
		(
			m_DialogM2,
			DrariLia.TextData.GetText("Shop",100300),													// タイトル.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100310),new string[]{card_extend_vmoney_value.ToString(),card_extend_num.ToString()}),		// 文1.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100320),new string[]{card_num_max.ToString(),maxNum}),								// 文2.
			DrariLia.TextData.GetText("Shop",100700),	// 確認.
			OnClickButton_CharacterEx_Action			// 処理.
		);
	}
	// 購入アクション処理.
	void OnClickButton_CharacterEx_Action(int result)
	{
		// はい.
		if(result == 1)
		{
			// シーン取得.
			ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

			//------------------------------------
			// 設定.
			//------------------------------------
			int card_num_max = scene.m_ServerData.m_ShopInitData.card_manage.card_num_max;			// キャラクターキャパ.
			// Re-read on Yes so the check uses the values current at confirmation.
			int card_extend_max = scene.m_ServerData.m_ShopInitData.card_extend_max;				// キャラクターキャパ拡張数MAX.
			// The price is checked strictly against the balance below.
			int card_extend_vmoney_value = scene.m_ServerData.m_ShopInitData.card_extend_vmoney_value;	// キャラクターキャパ拡張ソウル数.

			//------------------------------------
			// ダイアログの生成 / OPEN.
			//------------------------------------
			// 拡張MAXなら拡張不可.
			if(card_num_max >= card_extend_max)
			{
				// Shows the same notice as at click time when capacity has reached the ceiling.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100300),	// タイトル.
					DrariLia.TextData.GetText("Shop",100340),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
					null			// 処理.
				);
				// Nothing further runs once the ceiling is reached.
				return;
			}

			// パンツァーソウルチェック.
			if(card_extend_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				// This is the shared shortage path used by every flow.
				this.OpenNotEnoughPanzerSoul();	// パンツァーソウル不足.
				// Returning skips the character request coroutine.
				return;
			}

			//------------------------------------
			// キャラクター枠拡張リクエスト.
			//------------------------------------
			StartCoroutine(this.yieldRequestShopExtendCharaInventory());
		}
		// いいえ.
		else
		{
		}
	}
	/**
	 * キャラクター枠拡張リクエスト.
	 */
	IEnumerator yieldRequestShopExtendCharaInventory()
	{
		// シーン取得.
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;
		// The coroutine finishes quietly when the current scene is not a ShopScene.
		if(scene != null)
		{
			// リクエスト.
			scene.RequestShopExtendCharaInventory();

			// 通信が終わるまで待つ.
			yield return StartCoroutine(scene.RequestWait());

			// 結果.
			if(scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess == true)
			{
				// 「キャラクター枠を拡張しました」.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100300),	// タイトル.
					DrariLia.TextData.GetText("Shop",100330),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン観覧.
					null			// 処理.
				);

				// メニュー音声の再生.
				if (scene.m_SceneParam.m_TopVoice != null)
				{
					// A missing voice list only skips the sound; the success dialog is already
					// open.
					if(scene.m_SceneParam.m_TopVoice.voice_list != null)
					{
						// Same success voice as the other purchase coroutines.
						scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1,true,1.0f);
					}
				}
			}
		}
	}

	//---------------------------------------
	// Light
	//---------------------------------------
	/**
	 * 修理パーツ拡張ボタン押下.
	 */
	public void OnClickButton_RepairEx()
	{
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

		//------------------------------------
		// 設定.
		//------------------------------------
		int repair_num_max = scene.m_ServerData.m_ShopInitData.tank_repair_num_max;			// 修理パーツキャパ.
		// The repair ceiling is compared with the current slot count alone.
		int repair_extend_max = scene.m_ServerData.m_ShopInitData.tank_repair_extend_max;				// 修理パーツキャパ拡張数MAX.
		// The repair step is fixed at 1 rather than read from the server data, so 10 slots always
		// show "10" and "11".
		int repair_extend_num = 1;												// 修理パーツキャパ拡張数.（固定）
		// This price is checked only after Yes is pressed.
		int repair_extend_vmoney_value = scene.m_ServerData.m_ShopInitData.tank_repair_extend_vmoney_value;	// 修理パーツキャパ拡張ソウル数.

		// MAX値の設定.
		string maxNum = (repair_num_max + repair_extend_num).ToString();

		//------------------------------------
		// ダイアログの生成 / OPEN.
		//------------------------------------
		// 拡張MAXなら拡張不可.
		if(repair_num_max >= repair_extend_max)
		{
			// Shown when repair slots have met or passed the ceiling.
			m_DialogM1 = OpenDialogM
			(
				m_DialogM1,
				DrariLia.TextData.GetText("Shop",100400),	// タイトル.
				DrariLia.TextData.GetText("Shop",100440),	// 文1.
				string.Empty,	// 文2.
				string.Empty,	// 文3.
				DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
				null			// 処理.
			);
			// Returning here means no confirmation is shown.
			return;
		}

		// yesNo.
		m_DialogM2 = OpenDialogM2
		(
			m_DialogM2,
			DrariLia.TextData.GetText("Shop",100400),													// タイトル.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100410),new string[]{repair_extend_vmoney_value.ToString(),repair_extend_num.ToString()}),		// 文1.
			CMNUtil.StrFormat(DrariLia.TextData.GetText("Shop",100420),new string[]{repair_num_max.ToString(),maxNum}),							// 文2.
			DrariLia.TextData.GetText("Shop",100700),	// 確認.
			OnClickButton_RepairEx_Action				// 処理.
		);
	}
	// 購入アクション処理.
	void OnClickButton_RepairEx_Action(int result)
	{
		// はい.
		if(result == 1)
		{
			// シーン取得.
			ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;

			//------------------------------------
			// 設定.
			//------------------------------------
			int repair_num_max = scene.m_ServerData.m_ShopInitData.tank_repair_num_max;			// 修理パーツキャパ.
			// The handler re-reads only the ceiling and the price, because the fixed step is not
			// needed here.
			int repair_extend_max = scene.m_ServerData.m_ShopInitData.tank_repair_extend_max;				// 修理パーツキャパ拡張数MAX.
			// A price greater than real_money leads to the shortage dialog.
			int repair_extend_vmoney_value = scene.m_ServerData.m_ShopInitData.tank_repair_extend_vmoney_value;	// 修理パーツキャパ拡張ソウル数.

			//------------------------------------
			// ダイアログの生成 / OPEN.
			//------------------------------------
			// 拡張MAXなら拡張不可.
			if(repair_num_max >= repair_extend_max)
			{
				// Repeats the ceiling notice if the data has reached it by confirmation.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100400),	// タイトル.
					DrariLia.TextData.GetText("Shop",100440),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン閲覧.
					null			// 処理.
				);
				// No repair request is sent past this point.
				return;
			}

			// パンツァーソウルチェック.
			if(repair_extend_vmoney_value > FrontMenu.GetUserParam().real_money)
			{
				// Same shortage dialog as the other flows.
				this.OpenNotEnoughPanzerSoul();	// パンツァーソウル不足.
				// Returning skips the repair request coroutine.
				return;
			}

			//------------------------------------
			// 修理パーツ枠拡張リクエスト.
			//------------------------------------
			StartCoroutine(this.yieldRequestShopExtendTankRepairSlot());
		}
		// いいえ.
		else
		{
		}
	}
	/**
	 * 修理パーツ枠拡張リクエスト.
	 */
	IEnumerator yieldRequestShopExtendTankRepairSlot()
	{
		// シーン取得.
		ShopScene scene = DrariLia.SceneBase.Instance as ShopScene;
		// Ends without action if the scene is not a ShopScene.
		if(scene != null)
		{
			// リクエスト.
			scene.RequestShopExtendTankRepairSlot();

			// 通信が終わるまで待つ.
			yield return StartCoroutine(scene.RequestWait());

			// 結果.
			if(scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess == true)
			{
				// 「修理パーツ枠を拡張しました」.
				m_DialogM1 = OpenDialogM
				(
					m_DialogM1,
					DrariLia.TextData.GetText("Shop",100400),	// タイトル.
					DrariLia.TextData.GetText("Shop",100430),	// 文1.
					string.Empty,	// 文2.
					string.Empty,	// 文3.
					DrariLia.TextData.GetText("System",10101),	// ボタン観覧.
					null			// 処理.
				);

				// メニュー音声の再生.
				if (scene.m_SceneParam.m_TopVoice != null)
				{
					// The voice plays only when both voice objects exist.
					if(scene.m_SceneParam.m_TopVoice.voice_list != null)
					{
						// Last of the five identical success-voice calls.
						scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eShopAction, -1,true,1.0f);
					}
				}
			}
		}
	}

	//---------------------------------------
	// Light
	//---------------------------------------
	/**
	 * パンツァーソウル取得ボタン押下.
	 */
	public void OnClickButton_PanzerSoul()
	{
		// 「ソウル配布画面」へ遷移する.
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		// Scene navigation only. The shortage dialog's Yes makes the same call with the same
		// arguments.
		scene.OpenMenuAnimWait(1, true, true);	// ソウル配付画面.
	}

	//-------------------------------------------------------------
	// Internal
	//-------------------------------------------------------------
	/**
	 * ダイアログの生成を行う.
	 */
	public AppDialog OpenDialogM2(AppDialog dialog,string title,string mess1,string mess2 = "",string messNotice = "",System.Action<int> func = null)
	{
		// A dialog is built only when the caller passes null; an existing instance is reused as it
		// stands.
		if(dialog == null)
		{
			// The UI camera's child named "Panel" becomes the parent. If there is no camera, null
			// is passed, and Transform.Find also gives null when no such child exists.
			Camera camera = DrariLia.SceneBase.Instance.UICamera();
			// Always creates an M-sized yes/no dialog. Callers keep the returned instance in a
			// field.
			dialog = AppDialog.CreateDialog
			(
				AppDialog.EDialogSize.eM,
				AppDialog.EDialogType.eYesNo,
				"DialogWindowYesNo",
				(camera != null) ? camera.transform.Find("Panel") : null
			);
		}
		// Callers pass their confirmation texts as the notice argument, so fresh text replaces the
		// content left from the last use.
		dialog.SetDataNotice(title, mess1, mess2, messNotice);
		// The handler is overwritten on every open, so a reused dialog calls only the handler of
		// its latest open, and passing null clears it.
		dialog.ButtonFunction = func;
		// Open is called last so the dialog appears with its final text and handler.
		dialog.Open();
		// Callers must store the result; without that, every call would build a new dialog.
		return dialog;
	}
	/// <summary>
	/// This OK-button variant differs from OpenDialogM2 only in the dialog type and the extra
	/// button label.
	/// </summary>
	public AppDialog OpenDialogM(AppDialog dialog,string title,string mess1,string mess2 = "",string messNotice = "",string messButton = "",System.Action<int> func = null)
	{
		if(dialog == null)
		{
			Camera camera = DrariLia.SceneBase.Instance.UICamera();
			// Uses the same resource name as OpenDialogM2; only the EDialogType argument differs.
			dialog = AppDialog.CreateDialog
			(
				AppDialog.EDialogSize.eM,
				AppDialog.EDialogType.eOk,
				"DialogWindowYesNo",
				(camera != null) ? camera.transform.Find("Panel") : null
			);
		}
		dialog.SetDataNotice(title, mess1, mess2, messNotice);
		// The label is set on every open. Every caller in this controller passes the "System"
		// 10101 text.
		dialog.SetButtonText(messButton);
		// Every caller in this controller passes null, so the OK button runs no handler.
		dialog.ButtonFunction = func;
		dialog.Open();
		return dialog;
	}
}
